/*
 * Orders seat positions for postflop play; sorting with this comparer puts larger sort indexes
 * first.
 */
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class PositionsPostflopComparer : IComparer<Positions>
    {
        /// <summary>
        /// Holds the player count passed in, which is only compared with 2 to choose the heads-up
        /// ordering.
        /// </summary>
        private readonly int _twoPlayersCount;

        public PositionsPostflopComparer(int playersCount)
        {
            _twoPlayersCount = playersCount;
        }

        public int Compare(Positions x, Positions y)
        {
            if (x == y)
            {
                return 0;
            }
            // Returns 1, placing x after y, when x's index is not larger. So SB (4096) sorts
            // before BB (2048), then Straddle (1024), then other positions by descending enum
            // value.
            if (GetSortIndex(x) <= GetSortIndex(y))
            {
                return 1;
            }
            return -1;
        }

        private int GetSortIndex(Positions a)
        {
            // With two players, BB gets index 1 and SB gets 0, so BB sorts ahead of SB.
            if (this._twoPlayersCount == 2)
            {
                if (a == Positions.BB)
                {
                    return 1;
                }
                if (a == Positions.SB)
                {
                    return 0;
                }
            }
            switch (a)
            {
                case Positions.SB:
                    return 4096;
                case Positions.BB:
                    return 2048;
                case Positions.Straddle:
                    return 1024;
                default:
                    return (int)a;
            }
        }
    }
}
