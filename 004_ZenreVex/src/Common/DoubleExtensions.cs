using System;

namespace ZenreVex.Common
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Rounds away the floating-point noise of sums and quotients (to 6 decimals).
        /// </summary>
        public static double RoundDeviation(this double value)
        {
            return Math.Round(value, 6);
        }

        public static bool IsGreaterOrEqual(this double value, double other)
        {
            return value > other - 1e-5;
        }
    }
}
