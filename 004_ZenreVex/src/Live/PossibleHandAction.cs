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

        public override string ToString()
        {
            // A raise shows its "to" range and every other type shows its "on" range.
            return $"{PlayerInfo} {Type} {(Type == ActionTypes.Raise ? AmountToRange : AmountOnRange)}";
        }
    }
}
