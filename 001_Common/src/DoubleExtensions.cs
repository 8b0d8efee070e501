using System;
using System.Globalization;

namespace Common
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// True when the two values differ by no more than inaccuracy; two equal infinities are
        /// equal.
        /// </summary>
        public static bool IsAlmostEqual(this double value, double other, double inaccuracy = 1e-5)
        {
            return value == other || Math.Abs(value - other) <= inaccuracy;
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

        public static bool IsLessOrEqual(this double value, double other, double inaccuracy = 1e-5)
        {
            return value <= other + inaccuracy;
        }

        public static bool IsGreater(this double value, double other, double inaccuracy = 1e-5)
        {
            return value > other + inaccuracy;
        }

        public static bool IsLess(this double value, double other, double inaccuracy = 1e-5)
        {
            return value < other - inaccuracy;
        }

        public static bool IsGreaterZero(this double value, double inaccuracy = 1e-5)
        {
            return value > inaccuracy;
        }

        public static bool IsLessZero(this double value)
        {
            return value < -1e-5;
        }

        public static double Abs(this double value)
        {
            return Math.Abs(value);
        }

        public static double Rounded(this double value, int digits)
        {
            return Math.Round(value, digits);
        }

        /// <summary>
        /// The number as text in the invariant culture, e.g. "0.5" whatever the user's culture.
        /// </summary>
        public static string ToStringInv(this double value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
