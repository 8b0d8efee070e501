/*
 * Orders positions for preflop play. Straddle always sorts last, and any other two positions sort
 * by descending enum value, so the larger value comes first.
 */
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class PositionsPreflopComparer : IComparer<Positions>
    {
        public int Compare(Positions x, Positions y)
        {
            if (x == y)
            {
                return 0;
            }
            if (x == Positions.Straddle)
            {
                return 1;
            }
            if (y == Positions.Straddle)
            {
                return -1;
            }
            if (x > y)
            {
                return -1;
            }
            return 1;
        }
    }
}
