using System.Collections;
using System.ComponentModel;

namespace ZenreVex.Common
{
    /// <summary>
    /// A column's own comparer for DataGridHelper's custom sort; the helper sets SortDirection
    /// before it hands the sorter to the view.
    /// </summary>
    public interface ICustomSorter : IComparer
    {
        ListSortDirection SortDirection { get; set; }
    }
}
