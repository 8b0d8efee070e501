using System.Collections.Generic;
using System.Linq;
using HandEvaluator;

namespace ZenreVex.Poker
{
    /// <summary>
    /// The board cards in the order dealt (flop, turn, river) and the texture facts read from them.
    /// High, second and third cards are the cards of the highest distinct ranks, so the second and
    /// third are null when the board has fewer ranks. Gaps are rank differences with the ace high;
    /// rows (the "s" members) also count the ace below the 2. Suit counts ("f") are exact.
    /// </summary>
    public class Board
    {
        public Board(List<Card> cards)
        {
            Cards = cards;
        }

        /// <summary>
        /// From cards written two characters each, e.g. "AhKd7c".
        /// </summary>
        public Board(string cards) : this(cards.ReadCards())
        {
        }

        public List<Card> Cards { get; }

        public bool IsEmptyOnStreet(Streets street)
        {
            return Cards.Count < (int)street;
        }

        #region Flop

        public Card FlopHighCard => DistinctRankCard(Cards.FlopCards(), 0);
        public Card FlopSecondCard => DistinctRankCard(Cards.FlopCards(), 1);
        public Card FlopThirdCard => DistinctRankCard(Cards.FlopCards(), 2);

        public int GapFlop1 => FlopSecondCard == null ? 0 : FlopHighCard.Rank - FlopSecondCard.Rank;
        public int GapFlop2 => FlopThirdCard == null ? 0 : FlopSecondCard.Rank - FlopThirdCard.Rank;

        public bool IsFlopXXX => HasRankGroups(Cards.FlopCards(), 3);

        /// <summary>
        /// True for a flop with exactly one pair; gives the ranks of the pair and of the odd card.
        /// </summary>
        public bool IsFlopPaired(out int pairRank, out int kickerRank)
        {
            var groups = Cards.FlopCards().GroupBy(x => x.Rank).ToList();
            pairRank = groups.FirstOrDefault(x => x.Count() == 2)?.Key ?? 0;
            kickerRank = groups.FirstOrDefault(x => x.Count() == 1)?.Key ?? 0;
            return groups.Count == 2 && pairRank != 0;
        }

        public bool IsFlop3f => MaxOfOneSuit(Cards.FlopCards()) == 3;
        public bool IsFlop2f => MaxOfOneSuit(Cards.FlopCards()) == 2;

        #endregion

        #region Turn

        public List<Card> TurnBoardCards => Cards.TurnCards().ToList();

        public Card TurnCard => Cards[3];
        public Card TurnHighCard => DistinctRankCard(Cards.TurnCards(), 0);
        public Card TurnSecondCard => DistinctRankCard(Cards.TurnCards(), 1);

        public bool IsTurnOverCard => TurnCard.Rank > Cards.FlopCards().Max(x => x.Rank);

        /// <summary>
        /// The smallest difference between neighbouring distinct ranks of the turn board; 0 when it
        /// has a single rank.
        /// </summary>
        public int MinNonZeroGapTurn
        {
            get
            {
                var ranks = Cards.TurnCards().GetCardValuesSorted().Distinct().ToList();
                return ranks.Count < 2 ? 0 : ranks.Zip(ranks.Skip(1), (high, low) => high - low).Min();
            }
        }

        public bool IsTurnXXYZ => HasRankGroups(Cards.TurnCards(), 2, 1, 1);
        public bool IsTurnXXYY => HasRankGroups(Cards.TurnCards(), 2, 2);
        public bool IsTurnXXXY => HasRankGroups(Cards.TurnCards(), 3, 1);
        public bool IsTurnXXXX => HasRankGroups(Cards.TurnCards(), 4);

        public bool IsTurn2f => MaxOfOneSuit(Cards.TurnCards()) == 2;
        public bool IsTurnBoard3f => MaxOfOneSuit(Cards.TurnCards()) == 3;
        public bool IsTurnBoard4f => MaxOfOneSuit(Cards.TurnCards()) == 4;
        public bool IsTurnBoardRainbow => MaxOfOneSuit(Cards.TurnCards()) == 1;

        public bool IsTurnBoard4s => MaxRanksInRow(Cards.TurnCards(), 4) == 4;

        /// <summary>
        /// Four ranks within five, not four in a row, e.g. 9-8-7-5.
        /// </summary>
        public bool IsTurnBoardInARowWith1Gap => MaxRanksInRow(Cards.TurnCards(), 5) == 4 && !IsTurnBoard4s;

        #endregion

        #region River

        public Card RiverCard => Cards[4];
        public Card RiverHighCard => DistinctRankCard(RiverBoardCards, 0);
        public Card RiverSecondCard => DistinctRankCard(RiverBoardCards, 1);

        public bool IsRiverOvercard => RiverCard.Rank > Cards.TurnCards().Max(x => x.Rank);

        public bool IsRiverXXYYZ => HasRankGroups(RiverBoardCards, 2, 2, 1);
        public bool IsRiverXXXYZ => HasRankGroups(RiverBoardCards, 3, 1, 1);
        public bool IsRiverXXXYY => HasRankGroups(RiverBoardCards, 3, 2);
        public bool IsRiverXXXXY => HasRankGroups(RiverBoardCards, 4, 1);

        public bool IsRiverBoard3f => MaxOfOneSuit(RiverBoardCards) == 3;
        public bool IsRiverBoard4f => MaxOfOneSuit(RiverBoardCards) == 4;
        public bool IsRiverBoard5f => MaxOfOneSuit(RiverBoardCards) == 5;

        public bool IsRiver5s => MaxRanksInRow(RiverBoardCards, 5) == 5;

        /// <summary>
        /// Four in a row without a straight on board.
        /// </summary>
        public bool IsRiverBoard4s => MaxRanksInRow(RiverBoardCards, 4) == 4 && !IsRiver5s;

        /// <summary>
        /// Four ranks within five, with no four in a row, e.g. 9-8-7-5-2.
        /// </summary>
        public bool IsRiverBoardInARowWith1Gap => MaxRanksInRow(RiverBoardCards, 5) == 4 && MaxRanksInRow(RiverBoardCards, 4) < 4;

        private IEnumerable<Card> RiverBoardCards => Cards.Take(5);

        #endregion

        private static Card DistinctRankCard(IEnumerable<Card> cards, int index)
        {
            return cards.OrderByDescending(x => x.Rank).SelectDistictCards().ElementAtOrDefault(index);
        }

        /// <summary>
        /// True when the cards fall into groups of one rank of exactly these sizes, largest first.
        /// </summary>
        private static bool HasRankGroups(IEnumerable<Card> cards, params int[] groupSizes)
        {
            return cards.GroupBy(x => x.Rank).Select(x => x.Count()).OrderByDescending(x => x).SequenceEqual(groupSizes);
        }

        private static int MaxOfOneSuit(IEnumerable<Card> cards)
        {
            return cards.GroupBy(x => x.Suit).Max(x => x.Count());
        }

        private static int MaxRanksInRow(IEnumerable<Card> cards, int length)
        {
            return HandMaskEvaluator.MaxRanksInRow(cards.Aggregate(0, (bits, x) => bits | 1 << (x.Rank - 2)), length);
        }
    }
}
