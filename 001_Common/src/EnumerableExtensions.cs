using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Every item except those equal to item.
        /// </summary>
        public static IEnumerable<T> NotEqual<T>(this IEnumerable<T> source, T item)
        {
            var comparer = EqualityComparer<T>.Default;
            return source.Where(x => !comparer.Equals(x, item));
        }

        /// <summary>
        /// Joins the selected strings with separator; an empty sequence gives an empty string.
        /// </summary>
        public static string AggregateToStr<T>(this IEnumerable<T> source, Func<T, string> selector, string separator = "")
        {
            return string.Join(separator, source.Select(selector));
        }

        public static string AggregateToStr<T>(this IEnumerable<T> source, string separator)
        {
            return source.AggregateToStr(x => x?.ToString(), separator);
        }

        /// <summary>
        /// Like AggregateToStr, with the selected strings sorted first.
        /// </summary>
        public static string SortAndAggregateToStr<T>(this IEnumerable<T> source, Func<T, string> selector, string separator = "")
        {
            return string.Join(separator, source.Select(selector).OrderBy(x => x, StringComparer.Ordinal));
        }

        /// <summary>
        /// Sorts the list in place by the key; items with equal keys keep their order.
        /// </summary>
        public static void SortBy<T, TKey>(this List<T> list, Func<T, TKey> keySelector, IComparer<TKey> comparer = null)
        {
            var sorted = list.OrderBy(keySelector, comparer ?? Comparer<TKey>.Default).ToList();
            list.Clear();
            list.AddRange(sorted);
        }
    }
}
