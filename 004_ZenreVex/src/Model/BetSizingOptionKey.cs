using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The kind of action a bet sizing option is for.
    /// </summary>
    public struct BetSizingOptionKey
    {
        public ActionTypes ActionType;
        public HandStage HandStage;
    }
}
