using System.Linq;
using ZenreVex.Poker;

namespace HandEvaluator
{
    /// <summary>
    /// Reads hands out of 52-bit card masks laid out as PokerHandEvaluator makes them. Rank bits
    /// hold one bit per rank: the 2 at bit 0, the ace at bit 12.
    /// </summary>
    public static class HandMaskEvaluator
    {
        private const int RankBitsAll = 0x1FFF;

        /// <summary>
        /// The type of the best five-card hand among the cards of the mask.
        /// </summary>
        public static PokerHands GetHandType(ulong mask)
        {
            int anySuitRanks = 0;
            int[] rankCounts = new int[13];
            bool flush = false;
            bool straightFlush = false;
            for (int suit = 0; suit < 4; suit++)
            {
                int suitRanks = (int)((mask >> (suit * 13)) & RankBitsAll);
                anySuitRanks |= suitRanks;
                for (int rank = 0; rank < 13; rank++)
                    rankCounts[rank] += (suitRanks >> rank) & 1;

                if (CountBits(suitRanks) >= 5)
                {
                    flush = true;
                    straightFlush |= MaxRanksInRow(suitRanks, 5) == 5;
                }
            }

            int trips = rankCounts.Count(x => x == 3);
            int pairs = rankCounts.Count(x => x == 2);
            if (straightFlush)
                return PokerHands.StraightFlush;
            if (rankCounts.Any(x => x == 4))
                return PokerHands.FourOfAKind;
            if (trips > 0 && trips + pairs >= 2)
                return PokerHands.FullHouse;
            if (flush)
                return PokerHands.Flush;
            if (MaxRanksInRow(anySuitRanks, 5) == 5)
                return PokerHands.Straight;
            if (trips > 0)
                return PokerHands.Trips;
            if (pairs >= 2)
                return PokerHands.TwoPair;
            return pairs == 1 ? PokerHands.Pair : PokerHands.HighCard;
        }

        /// <summary>
        /// The most ranks present within any run of <paramref name="length"/> consecutive ranks;
        /// the ace also counts below the 2. MaxRanksInRow(bits, 5) == 5 is a straight.
        /// </summary>
        public static int MaxRanksInRow(int rankBits, int length)
        {
            int bits = (rankBits << 1) | ((rankBits >> 12) & 1);
            int window = (1 << length) - 1;
            int max = 0;
            for (int low = 0; low + length <= 14; low++)
            {
                int count = CountBits(bits >> low & window);
                if (count > max)
                    max = count;
            }
            return max;
        }

        private static int CountBits(int bits)
        {
            int count = 0;
            for (; bits != 0; bits &= bits - 1)
                count++;
            return count;
        }
    }
}
