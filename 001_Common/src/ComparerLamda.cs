/*
 * Compares by the first key, uses the second key only on a tie, and flips the sign for descending
 * order.
 */
using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Orders by a key, then by a second key for ties; ascending or descending.
    /// </summary>
    public class ComparerLamda<T> : IComparer<T>
    {
        private readonly Func<T, IComparable> _key;
        private readonly Func<T, IComparable> _thenKey;
        private readonly bool _ascending;

        public ComparerLamda(Func<T, IComparable> key, Func<T, IComparable> thenKey, bool ascending)
        {
            _key = key;
            _thenKey = thenKey;
            _ascending = ascending;
        }

        public int Compare(T x, T y)
        {
            // The default comparer puts a null key before any other; non-null keys use their own
            // CompareTo.
            int result = Comparer<IComparable>.Default.Compare(_key(x), _key(y));
            if (result == 0)
                result = Comparer<IComparable>.Default.Compare(_thenKey(x), _thenKey(y));

            // For example, with tied first keys and second keys 1 and 2 the result is -1, and
            // descending turns it into 1.
            return _ascending ? result : -result;
        }
    }
}
