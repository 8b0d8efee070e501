namespace ZenreVex.Poker
{
    /// <summary>
    /// 52-bit card masks: a card is bit (int)suit * 13 + rank - 2, so each suit holds 13 rank bits,
    /// the 2 lowest and the ace highest. HandEvaluator.HandMaskEvaluator reads hands from such masks.
    /// </summary>
    public static class PokerHandEvaluator
    {
        public static ulong GetHoldemHandCardNum(int rank, Suits suit)
        {
            return 1UL << ((int)suit * 13 + rank - 2);
        }

        /// <summary>
        /// A suitless card has no mask and gives 0.
        /// </summary>
        public static ulong ToHoldemHandCardMask(Card card)
        {
            return card.Mask;
        }
    }
}
