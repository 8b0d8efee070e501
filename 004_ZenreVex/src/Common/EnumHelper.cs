using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    public static class EnumHelper
    {
        /// <summary>
        /// All values of the enum, in the order of their numbers.
        /// </summary>
        public static IEnumerable<T> GetValues<T>() where T : struct, Enum
        {
            return Enum.GetValues(typeof(T)).Cast<T>();
        }

        /// <summary>
        /// The single-bit values of the enum that are set in value, lowest first.
        /// </summary>
        public static IEnumerable<T> GetFlags<T>(T value) where T : struct, Enum
        {
            var bits = Convert.ToUInt64(value);
            return GetValues<T>().Where(x =>
            {
                var bit = Convert.ToUInt64(x);
                return bit != 0 && (bit & (bit - 1)) == 0 && (bits & bit) == bit;
            });
        }
    }
}
