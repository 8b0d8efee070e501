using System;

namespace Common
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// True when the two values differ by no more than inaccuracy.
        /// </summary>
        public static bool IsAlmostEqual(this double value, double other, double inaccuracy = 1e-5)
        {
            return Math.Abs(value - other) <= inaccuracy;
        }

        /// <summary>
        /// Two nulls are equal; a null and a value are not.
        /// </summary>
        public static bool IsAlmostEqual(this double? value, double? other, double inaccuracy = 1e-5)
        {
            if (value == null || other == null)
                return value == null && other == null;

            return value.Value.IsAlmostEqual(other.Value, inaccuracy);
        }

        public static bool IsAlmostZero(this double value, double inaccuracy = 1e-5)
        {
            return value.IsAlmostEqual(0, inaccuracy);
        }
    }
}
