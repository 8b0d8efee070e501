using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// What the mass-clone dialog asks for: the conditions the cloned filters and display options
    /// get (by parameters), or a filter whose actions are laid over them (by a custom filter),
    /// and how the clones are named. The defaults set no condition.
    /// </summary>
    public class MassCloneDialogResult
    {
        public bool CloneByParameters { get; set; } = true;

        public Positions PlayerPosition { get; set; } = Positions.All;

        public Positions VillainPosition { get; set; } = Positions.All;

        public Range EffStackOnFirstActionRange { get; set; } = Range.ZeroToInf;

        public bool IsEffStacksizeInBB { get; set; } = true;

        /// <summary>
        /// The effective stack is the one among the players who put money in voluntarily.
        /// </summary>
        public bool IsEffStackAmongVpiped { get; set; }

        public Range InitialStacksizeRange { get; set; } = Range.ZeroToInf;

        public bool IsInitialStacksizeInBB { get; set; } = true;

        /// <summary>
        /// 2 to 10: any number of players.
        /// </summary>
        public Range PlayersCount { get; set; } = new Range(2, 10);

        public bool ApplyDisplayConditions { get; set; }

        public bool CloneByCustomFilter { get; set; }

        public Filter CustomFilter { get; set; }

        public string Prefix { get; set; }

        public string Suffix { get; set; }

        public string SubstringToReplace { get; set; }

        public string ReplaceStringValue { get; set; }

        public bool OverwriteExistingFiltersWithSameName { get; set; }

        /// <summary>
        /// The name of a filter's clone: the substring replaced, then the prefix and the suffix
        /// added, e.g. "3bet BTN" with "BTN" replaced by "CO" and prefix "New " gives
        /// "New 3bet CO".
        /// </summary>
        public string GetNewFilterName(string name)
        {
            if (!string.IsNullOrEmpty(SubstringToReplace) && name != null)
                name = name.Replace(SubstringToReplace, ReplaceStringValue ?? "");
            return Prefix + name + Suffix;
        }
    }
}
