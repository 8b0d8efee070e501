using System;
using System.Collections.Generic;

namespace JalriVo.Common {
    public static class ListExtensions {
        /// <summary>
        /// Yields every element once, from the one after index round to index itself; an index of
        /// -1 yields the list in order.
        /// </summary>
        public static IEnumerable<T> RoundEnumerateNext<T>(this IList<T> list, int index) {
            for (var i = 1; i <= list.Count; i++) {
                yield return list[(index + i) % list.Count];
            }
        }

        /// <summary>
        /// The index of the first element that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate) {
            for (var i = 0; i < list.Count; i++) {
                if (predicate(list[i])) {
                    return i;
                }
            }

            return -1;
        }
    }
}
