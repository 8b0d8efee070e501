/*
 * Estimates all-in equity for Hold'em and Omaha. Each public entry point gives Calculate a
 * hole-card count and a scoring delegate. For each side pot, Calculate enumerates or samples the
 * rest of the board and any unknown hole cards, and Evaluate, with StraightHigh and Score, turns
 * each hand into a comparable long. Results are accumulated into the AllinEvPlayerData objects
 * passed in, which are also returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    /// <summary>
    /// All-in equity. Each pot is shared between the pretenders holding the best hand, over every
    /// way the rest of the board (and any unknown hole cards) can fall; when more than two cards
    /// are missing, over a fixed sample of those ways.
    /// </summary>
    public static class AllinEvHelperNew
    {
        /// <summary>
        /// Number of random draws per pot once three or more cards are missing; more samples narrow
        /// sampling error at a proportional cost in evaluations.
        /// </summary>
        private const int Samples = 20000;

        public static IEnumerable<AllinEvPlayerData> CalculateAllinEvHoldem(List<AllinEvPlayerData> players, List<SidePotData> sidePots)
        {
            // All hole and board cards go to Evaluate together, which picks the best five itself.
            return Calculate(players, sidePots, 2, (hole, board) => Evaluate(hole.Concat(board).ToList()));
        }

        /// <summary>
        /// In Omaha a hand is exactly two hole cards and three board cards.
        /// </summary>
        public static IEnumerable<AllinEvPlayerData> CalculateAllinEvOmaha(List<AllinEvPlayerData> players, List<SidePotData> sidePots)
        {
            return Calculate(players, sidePots, 4, (hole, board) =>
                hole.GetCombo2().SelectMany(h => board.GetCombo3().Select(b => Evaluate(h.Concat(b).ToList()))).Max());
        }

        /// <summary>
        /// AllinEv is the share of every pot the player can expect; WinChance the share of the
        /// first pot, which all of them contest.
        /// </summary>
        private static IEnumerable<AllinEvPlayerData> Calculate(List<AllinEvPlayerData> players, List<SidePotData> sidePots, int holeCount, Func<List<Card>, List<Card>, long> evaluate)
        {
            // Reset first, because both fields are only ever added to with += across pots and
            // draws.
            players.ForEach(x => x.AllinEv = x.WinChance = 0);
            // Fixed seed, so repeated calls on the same hand give identical sampled figures.
            var random = new Random(0);

            for (int potIndex = 0; potIndex < sidePots.Count; potIndex++)
            {
                SidePotData pot = sidePots[potIndex];
                List<AllinEvPlayerData> pretenders = players.Where(x => pot.Pretenders.Contains(x.Player.Nickname)).ToList();
                List<Card> board = pot.BoardCards ?? new List<Card>();
                // The known hole cards of every player are removed from the deck, not only those
                // of this pot's pretenders.
                List<Card> dead = board.Concat(players.Where(x => x.Holecards != null).SelectMany(x => x.Holecards)).ToList();
                List<Card> deck = Enumerable.Range(2, 13).SelectMany(r => new[] {Suits.Hearts, Suits.Spades, Suits.Clubs, Suits.Diamonds}.Select(s => Card.UnfilledCard(r, s)))
                    .Where(x => !dead.Contains(x)).ToList();
                // Example: Hold'em with the flop dealt and one pretender's cards unknown gives 5 -
                // 3 + 2*1 = 4, so sampling is used; with all hole cards known it gives 2.
                int missing = 5 - board.Count + holeCount * pretenders.Count(x => x.Holecards == null);

                // No missing cards gives one empty draw, one missing card gives a draw per deck
                // card, and two give a draw per pair. For example, a flop with four known hole
                // cards leaves 45 cards and 990 pairs.
                List<List<Card>> draws = missing == 0
                    ? new List<List<Card>> {new List<Card>()}
                    : missing == 1
                        ? deck.Select(x => new List<Card> {x}).ToList()
                        : missing == 2
                            ? deck.GetCombo2().Select(x => x.ToList()).ToList()
                            : Enumerable.Range(0, Samples).Select(i => Draw(deck, missing, random)).ToList();

                foreach (List<Card> draw in draws)
                {
                    int next = 0;
                    // A draw holds the board completion first, then holeCount cards for each
                    // unknown pretender in list order; next tracks that offset.
                    List<Card> fullBoard = board.Concat(draw.Take(5 - board.Count)).ToList();
                    next += 5 - board.Count;
                    var ranks = new Dictionary<AllinEvPlayerData, long>();
                    foreach (AllinEvPlayerData p in pretenders)
                    {
                        List<Card> hole = p.Holecards;
                        if (hole == null)
                        {
                            hole = draw.Skip(next).Take(holeCount).ToList();
                            next += holeCount;
                        }

                        ranks.Add(p, evaluate(hole, fullBoard));
                    }

                    // Tied best scores split the pot evenly, and each draw weighs 1/draws.Count,
                    // so a lone winner of all 990 draws of a 100 pot ends with AllinEv 100.
                    long best = ranks.Values.Max();
                    List<AllinEvPlayerData> winners = ranks.Where(x => x.Value == best).Select(x => x.Key).ToList();
                    foreach (AllinEvPlayerData w in winners)
                    {
                        w.AllinEv += pot.PotSize / winners.Count / draws.Count;
                        // Only pot index 0 feeds WinChance; wins in later side pots add to AllinEv
                        // alone.
                        if (potIndex == 0)
                        {
                            w.WinChance += 1.0 / winners.Count / draws.Count;
                        }
                    }
                }
            }

            return players;
        }

        private static List<Card> Draw(List<Card> deck, int count, Random random)
        {
            // Partial Fisher–Yates shuffle on a copy: only the first count positions are swapped
            // into place, giving count distinct cards while the caller's deck stays unchanged.
            var cards = deck.ToList();
            for (int i = 0; i < count; i++)
            {
                int j = random.Next(i, cards.Count);
                Card t = cards[i];
                cards[i] = cards[j];
                cards[j] = t;
            }

            return cards.Take(count).ToList();
        }

        /// <summary>
        /// The best five-card hand among the cards, as a number that orders hands: the category
        /// (high card 0 to straight flush 8), then up to five ranks that break ties.
        /// </summary>
        private static long Evaluate(List<Card> cards)
        {
            // Indexed by rank value directly; ranks run up to 14, hence size 15.
            var counts = new int[15];
            cards.ForEach(x => counts[x.Rank]++);

            // With at most seven cards, a five-card flush leaves too few cards for quads or a full
            // house, so returning here cannot miss a higher category.
            List<int> flush = cards.GroupBy(x => x.Suit).Where(x => x.Count() >= 5).SelectMany(x => x.Select(c => c.Rank)).ToList();
            if (flush.Count > 0)
            {
                int straightFlush = StraightHigh(flush);
                return straightFlush > 0 ? Score(8, straightFlush) : Score(5, flush.OrderByDescending(x => x).Take(5).ToArray());
            }

            // Ranks are ordered by count, then by rank, so groups[0] is the largest set; Rest
            // takes the highest of the remaining ranks as kickers.
            List<int> groups = Enumerable.Range(2, 13).Where(r => counts[r] > 0).OrderByDescending(r => counts[r]).ThenByDescending(r => r).ToList();
            List<int> Rest(int skip, int take) => groups.Skip(skip).OrderByDescending(r => r).Take(take).ToList();
            int first = counts[groups[0]];
            int second = groups.Count > 1 ? counts[groups[1]] : 0;
            int straight = StraightHigh(groups);

            if (first == 4)
                return Score(7, new[] {groups[0]}.Concat(Rest(1, 1)).ToArray());
            if (first == 3 && second >= 2)
                return Score(6, groups[0], groups[1]);
            // The straight is checked after the full house but before trips, in line with the
            // category order.
            if (straight > 0)
                return Score(4, straight);
            if (first == 3)
                return Score(3, new[] {groups[0]}.Concat(Rest(1, 2)).ToArray());
            if (first == 2 && second == 2)
                return Score(2, new[] {groups[0], groups[1]}.Concat(Rest(2, 1)).ToArray());
            if (first == 2)
                return Score(1, new[] {groups[0]}.Concat(Rest(1, 3)).ToArray());
            return Score(0, Rest(0, 5).ToArray());
        }

        /// <summary>
        /// The top rank of the highest five in a row, the ace also counting low; 0 when none.
        /// </summary>
        private static int StraightHigh(List<int> ranks)
        {
            for (int high = 14; high >= 5; high--)
            {
                // For high 5 the range starts at 1, which maps to the ace (14), so A-2-3-4-5
                // counts as a straight.
                if (Enumerable.Range(high - 4, 5).All(r => ranks.Contains(r == 1 ? 14 : r)))
                    return high;
            }

            return 0;
        }

        private static long Score(int category, params int[] ranks)
        {
            // The category and up to five ranks become base-16 digits, each rank at most 14, so a
            // higher category always wins and ties compare rank by rank; a pair of kings with A,
            // Q, J is Score(1, 13, 14, 12, 11).
            long score = category;
            for (int i = 0; i < 5; i++)
                score = score * 16 + (i < ranks.Length ? ranks[i] : 0);
            return score;
        }
    }
}
