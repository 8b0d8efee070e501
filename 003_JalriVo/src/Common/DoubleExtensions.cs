/*
 * Compares doubles within a tolerance instead of exactly, so values apart only by floating-point
 * rounding count as equal.
 */
using System;

namespace JalriVo.Common {
    public static class DoubleExtensions {
        public const double DefaultEpsilon = 0.00001;

        /// <summary>
        /// An epsilon of 0 or less takes DefaultEpsilon.
        /// </summary>
        public static bool IsAlmostEqual(this double value, double other, double epsilon = default) {
            // The bound is strict: a gap of exactly the epsilon counts as unequal.
            return Math.Abs(value - other) < (epsilon > 0 ? epsilon : DefaultEpsilon);
        }

        public static bool IsAlmostZero(this double value) => value.IsAlmostEqual(0.0);
    }
}
