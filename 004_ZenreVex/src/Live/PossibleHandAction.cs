namespace ZenreVex.Live
{
    using ZenreVex.Common;
    using ZenreVex.Poker;

    public class PossibleHandAction
    {
        public PlayerInfo PlayerInfo;

        public Range AmountToRange;

        public Range AmountOnRange;

        public ActionTypes Type;

        /// <summary>
        /// Both ranges start at nothing put in, as for a check or a fold; the other types set theirs.
        /// </summary>
        public PossibleHandAction()
        {
            AmountToRange = Range.FromPoint(0);
            AmountOnRange = Range.FromPoint(0);
        }

        public override string ToString()
        {
            // A raise shows its "to" range and every other type shows its "on" range.
            return $"{PlayerInfo} {Type} {(Type == ActionTypes.Raise ? AmountToRange : AmountOnRange)}";
        }
    }
}
