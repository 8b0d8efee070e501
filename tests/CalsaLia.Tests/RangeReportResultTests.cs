using System.Collections.Generic;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests
{
    /// <summary>
    /// What a built report's result view is made from.
    /// </summary>
    public class RangeReportResultTests
    {
        private static RangeReportResultViewModel Result(RangeReport report, GameTypeStatData data)
        {
            return new RangeReportResultViewModel(new RangeReportResult
            {
                Header = new RangeReportResultHeader {Report = report},
                Data = new RangeReportResultData {Data = data}
            });
        }

        /// <summary>
        /// A custom filter report shows its filter's counted stat, filled even when no hand was
        /// counted; a custom popup report shows its popup's stat pages over the report's data.
        /// </summary>
        [Fact]
        public void ACustomFilterReportShowsItsStatAndACustomPopupReportItsPopup()
        {
            var filter = new Filter {Id = 5, Name = "Calls a raise"};
            var counted = new StatData();
            var data = new GameTypeStatData {HandsCount = 3, FiltersData = new Dictionary<int, StatData> {{5, counted}}};

            var custom = Result(new RangeReport {CustomFilter = filter}, data);
            Assert.True(custom.IsCustomStatMode);
            Assert.Same(counted, custom.StatisticsViewData.StatData);
            Assert.Same(filter, custom.StatisticsViewContext.RangeResearchReportCustomFilter);
            Assert.True(custom.StatisticsViewContext.IsRangeResearchReport);
            Assert.NotNull(Result(new RangeReport {CustomFilter = filter}, new GameTypeStatData()).StatisticsViewData.StatData);

            var popup = new Popup();
            var popupReport = Result(new RangeReport {CustomPopup = popup}, data);
            Assert.False(popupReport.IsCustomStatMode);
            Assert.Same(data, popupReport.StatisticsViewData.GameTypeStatData);
            Assert.Equal(3, popupReport.StatisticsViewData.HandsCount);
            Assert.Same(popup, popupReport.StatisticsViewContext.RangeResearchReportPopup);
        }
    }
}
