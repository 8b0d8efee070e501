namespace ZenreVex.Poker
{
    /// <summary>
    /// What a player faced preflop at the first action.
    /// </summary>
    public enum PreflopActionFacing
    {
        Unopened,
        Limpers,
        Raise,
        ThreeBet,
        FourBetAndMore,
        AllFoldedToBB,
        AllFoldedToStraddle,
        Other
    }

    public static class PreflopActionFacingHelper
    {
        /// <summary>
        /// The spots a report can ask for: all but Other.
        /// </summary>
        public static readonly System.Collections.Generic.List<PreflopActionFacing> AllPreflopActionFacingExceptOther =
            new System.Collections.Generic.List<PreflopActionFacing>
            {
                PreflopActionFacing.Unopened, PreflopActionFacing.Limpers, PreflopActionFacing.Raise, PreflopActionFacing.ThreeBet,
                PreflopActionFacing.FourBetAndMore, PreflopActionFacing.AllFoldedToBB, PreflopActionFacing.AllFoldedToStraddle
            };

        /// <summary>
        /// Reads the preflop actions before the player's first one, one letter each ("F", "C",
        /// "R", "X"): null or folds only is unopened, calls only are limpers, then by the number
        /// of raises.
        /// </summary>
        public static PreflopActionFacing ActionStampToPreflopActionFacing(this string stamp)
        {
            if (string.IsNullOrEmpty(stamp) || stamp.Trim('F').Length == 0)
            {
                return PreflopActionFacing.Unopened;
            }

            if (stamp.Trim('F', 'C', 'R', 'X').Length > 0)
            {
                return PreflopActionFacing.Other;
            }

            switch (stamp.Split('R').Length - 1)
            {
                case 0:
                    return PreflopActionFacing.Limpers;
                case 1:
                    return PreflopActionFacing.Raise;
                case 2:
                    return PreflopActionFacing.ThreeBet;
                default:
                    return PreflopActionFacing.FourBetAndMore;
            }
        }
    }
}
