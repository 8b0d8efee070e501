using System;
using System.ComponentModel;

namespace ZenreVex.Common
{
    /// <summary>
    /// An ICustomSorter over items of type T by the given comparison; descending reverses it.
    /// Set on a column through DataGridHelper.CustomSorter.
    /// </summary>
    public class CustomSorter<T> : ICustomSorter
    {
        private readonly Comparison<T> _comparison;

        public CustomSorter(Comparison<T> comparison)
        {
            _comparison = comparison;
        }

        public ListSortDirection SortDirection { get; set; }

        public int Compare(object x, object y)
        {
            int result = _comparison((T)x, (T)y);
            return SortDirection == ListSortDirection.Descending ? -result : result;
        }
    }
}
