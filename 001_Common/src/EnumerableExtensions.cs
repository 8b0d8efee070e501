using System;
using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The greatest value the selector gives, or default(TResult) for an empty sequence.
        /// </summary>
        public static TResult MaxOrDefault<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
        {
            var values = source.Select(selector).ToList();
            return values.Count == 0 ? default(TResult) : values.Max();
        }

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

        public static System.Collections.ObjectModel.ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source)
        {
            return new System.Collections.ObjectModel.ObservableCollection<T>(source);
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
                action(item);
        }

        /// <summary>
        /// The items that are not null.
        /// </summary>
        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> source) where T : class
        {
            return source.Where(x => x != null);
        }

        /// <summary>
        /// The first item with the largest key, or the default of T for an empty sequence.
        /// </summary>
        public static T WithMaxValue<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector)
        {
            var comparer = Comparer<TKey>.Default;
            T result = default(T);
            bool first = true;
            foreach (T item in source)
            {
                if (first || comparer.Compare(keySelector(item), keySelector(result)) > 0)
                    result = item;
                first = false;
            }

            return result;
        }

        /// <summary>
        /// Every item once, starting after the first item that matches and wrapping round, so that
        /// the matching item comes last. Nothing when no item matches.
        /// </summary>
        public static IEnumerable<T> EnumerateAllFromItem<T>(this IList<T> list, Func<T, bool> predicate)
        {
            int index = list.IndexOf(predicate);
            if (index == -1)
                yield break;

            for (int i = 1; i <= list.Count; i++)
                yield return list[(index + i) % list.Count];
        }

        /// <summary>
        /// The index of the first item that matches, or -1.
        /// </summary>
        public static int IndexOf<T>(this IList<T> list, Func<T, bool> predicate)
        {
            for (int i = 0; i < list.Count; i++)
                if (predicate(list[i]))
                    return i;

            return -1;
        }

        /// <summary>
        /// The item just before item in the list; the default of T when item is first or absent.
        /// </summary>
        public static T PreviousTo<T>(this IList<T> list, T item)
        {
            int index = list.IndexOf(item);
            return index > 0 ? list[index - 1] : default(T);
        }

        /// <summary>
        /// True as soon as count items match; the rest is not read.
        /// </summary>
        public static bool CountAtLeast<T>(this IEnumerable<T> source, int count, Func<T, bool> predicate)
        {
            if (count <= 0)
                return true;

            foreach (T item in source)
                if (predicate(item) && --count == 0)
                    return true;

            return false;
        }

        public static List<TResult> ToList<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector)
        {
            return source.Select(selector).ToList();
        }

        /// <summary>
        /// The items that follow item, without wrapping round; nothing when item is not there.
        /// </summary>
        public static IEnumerable<T> EnumerateAfter<T>(this IEnumerable<T> source, T item)
        {
            var comparer = EqualityComparer<T>.Default;
            bool found = false;
            foreach (T x in source)
            {
                if (found)
                    yield return x;
                else if (comparer.Equals(x, item))
                    found = true;
            }
        }
    }
}
