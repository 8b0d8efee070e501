using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Xunit;
using ZenreVex.Common;

namespace CalsaLia.Tests
{
    public class CommonControlsTests
    {
        private class Operation : IProgressProvider
        {
            public string ProgressDetails { get; set; }
            public string CurrentOperationDescription { get; set; }
            public double ProgressPercents { get; set; }
            public bool PerformingProgresslessOperation { get; set; }
            public TimeSpan ElapsedTime { get; set; }
            public event Action Started;
            public event Action Completed;
            public void Start() => Started?.Invoke();
            public void Complete() => Completed?.Invoke();
        }

        /// <summary>
        /// The progress shown works while the operation runs and shows its last figures when it
        /// completes; the elapsed time has no day part.
        /// </summary>
        [Fact]
        public void Progress_WorksWhileTheOperationRunsAndShowsItsLastFigures()
        {
            var operation = new Operation();
            var progress = new ProgressViewModel(operation);

            operation.Start();
            Assert.True(progress.IsWorking);

            operation.ProgressDetails = "200/200 hands";
            operation.CurrentOperationDescription = "Building statistics";
            operation.ProgressPercents = 100;
            operation.ElapsedTime = new TimeSpan(1, 2, 3, 4);
            operation.Complete();

            Assert.False(progress.IsWorking);
            Assert.Equal("200/200 hands", progress.ProgressDetails);
            Assert.Equal("Building statistics", progress.CurrentOperationDesctription);
            Assert.Equal(100, progress.ProgressPercents);
            Assert.Equal("02:03:04", progress.ElapsedTimeString);
        }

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
