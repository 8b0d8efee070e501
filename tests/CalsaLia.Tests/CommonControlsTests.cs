using System.Collections;
using System.ComponentModel;
using System.Linq;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests
{
    public class CommonControlsTests
    {
        /// <summary>
        /// DataGridHelper sets the column's direction on its sorter and hands it to the view as its
        /// comparer: ascending first, descending on the next click.
        /// </summary>
        [Fact]
        public void CustomSorter_OrdersByItsComparisonInTheDirectionSet()
        {
            ICustomSorter sorter = new CustomSorter<string>((x, y) => x.Length.CompareTo(y.Length));
            var items = new ArrayList { "ccc", "a", "bb" };

            sorter.SortDirection = ListSortDirection.Ascending;
            items.Sort(sorter);
            Assert.Equal(new[] { "a", "bb", "ccc" }, items.Cast<string>());

            sorter.SortDirection = ListSortDirection.Descending;
            items.Sort(sorter);
            Assert.Equal(new[] { "ccc", "bb", "a" }, items.Cast<string>());
        }
    }
}
