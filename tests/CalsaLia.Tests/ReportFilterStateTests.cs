/*
 * Drives the report filter state view model through a full filter cycle. The cycle is: edit in the
 * popup, apply on close, save to a file, reset, load the file back and remove its chip. Each
 * applied state reaches the observer, which records it, so the asserts read the latest
 * notification.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.DataView;
using ZenreVex.DataView.Reports;

namespace CalsaLia.Tests
{
    public class ReportFilterStateTests
    {
        /// <summary>
        /// Copies the three fields of each notified state, so States.Last() shows what the view
        /// model reported most recently.
        /// </summary>
        private class StateObserver : IReportFiltersStateChangedObserver
        {
            public readonly List<ReportFiltersStateInfo> States = new List<ReportFiltersStateInfo>();

            public void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool silent)
            {
                States.Add(new ReportFiltersStateInfo { CustomFilter = state.CustomFilter, ActiveFilterFile = state.ActiveFilterFile, LastFiltersFiles = state.LastFiltersFiles });
            }
        }

        [Fact]
        public void AFilterSavedUnderANameIsOpenedAgainWithItsChipsAndHeadsTheRecentFilters()
        {
            // A random folder name keeps the file apart from other runs.
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "3bet.reportfilter");
            var observer = new StateObserver();
            var state = new ReportFilterStateViewModel(observer);

            // Edit in the popup and close it: the edits are applied as a custom filter.
            state.IsPopupOpened = true;
            var row = state.ReportFilter.ReportHandDataFilter.ActionFilter.PreflopActionRows[0];
            row.IsSelected = true;
            state.ReportFilter.ReportHandDataFilter.ActionFilter.IsLastPlayersActionOnStreetPreflop = true;
            // Closing the popup applies its edits: one chip appears and the observer gets a custom
            // filter.
            state.IsPopupOpened = false;
            // A chip reads the street label, a colon and the row's text.
            var chip = $"{ZenreVex.Properties.Poker.Preflop}: {row.Row}";
            Assert.Equal(new[] { chip }, state.FilterCells.Select(x => x.Text));
            Assert.NotNull(observer.States.Last().CustomFilter);

            // Saving makes the saved file the active filter.
            state.FileDialog.SaveAs(path);
            Assert.Equal(path, state.ActiveFilterFilePath);

            // Reset clears the chips, the custom filter and the active file.
            state.ResetFilterCommand.Execute(null);
            Assert.Empty(state.FilterCells);
            Assert.Null(observer.States.Last().CustomFilter);
            Assert.Null(state.ActiveFilterFilePath);

            state.FileDialog.Load(new[] { path });
            Assert.Equal(new[] { chip }, state.FilterCells.Select(x => x.Text));
            // Loading rebuilds the filter from the file: only the selected preflop row comes back.
            Assert.Equal(row.Row, Assert.Single(state.ActiveFilter.ReportHandDataFilter.ActionFilter.PreflopActionRows));
            Assert.Equal(path, observer.States.Last().ActiveFilterFile);
            // A filter loaded from a file is reported as that file and not as a custom filter.
            Assert.Null(observer.States.Last().CustomFilter);
            Assert.Equal(new[] { path }, observer.States.Last().LastFiltersFiles);

            // Removing the chip leaves the file: the filter is custom again, the file stays recent.
            state.RemoveFilterCellCommand.Execute(state.FilterCells[0]);
            Assert.Empty(state.FilterCells);
            Assert.True(state.IsCustomFilterSelected);
            // The recent list still holds the file after its chip is gone.
            Assert.Equal(new[] { path }, state.LastFiltersDialog.LastFilters.Select(x => x.Model.FileName));

            // Reset drops the popup's unapplied edits, so closing the popup later applies none.
            state.IsPopupOpened = true;
            state.ReportFilter.ReportHandDataFilter.ActionFilter.PreflopActionRows[0].IsSelected = true;
            state.ReportFilter.ReportHandDataFilter.ActionFilter.IsLastPlayersActionOnStreetPreflop = true;
            state.ResetFilterCommand.Execute(null);
            state.IsPopupOpened = true;
            state.IsPopupOpened = false;
            // No chip appears, because the reset threw away the edits made before it.
            Assert.Empty(state.FilterCells);
        }
    }
}
