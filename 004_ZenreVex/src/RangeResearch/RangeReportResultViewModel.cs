using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built report as its tab shows it.
    /// </summary>
    public class RangeReportResultViewModel : ObservableObject
    {
        private bool isSelected;
        private bool isLoaded;

        public RangeReportResultViewModel(RangeReportResult result)
        {
            Result = result;
            IsLoaded = result.Data != null;
        }

        public RangeReportResult Result { get; }

        /// <summary>
        /// A custom filter report shows its one stat; the others show the stat pages of their
        /// popup.
        /// </summary>
        public bool IsCustomStatMode => Result.Header.Report.IsCustomFilterReport;

        /// <summary>
        /// The found players' statistics in the report's game type; a custom filter report's stat
        /// is filled (empty when no hand was counted).
        /// </summary>
        public StatisticsViewData StatisticsViewData => statisticsViewData ?? (statisticsViewData = new StatisticsViewData
        {
            GameTypeOption = ConfigGameTypes.I.FindGameType(Result.Header.Report.GameTypeOptionId),
            GameTypeStatData = Result.Data?.Data,
            HandsCount = Result.Data?.Data?.HandsCount ?? 0,
            StatData = IsCustomStatMode ? Result.Data?.Data?.GetStatData(Result.Header.Report.CustomFilter.Id) ?? new StatData() : null
        });
        StatisticsViewData statisticsViewData;

        /// <summary>
        /// A range research report's context: its custom filter, and the custom popup or the popup
        /// profile whose stat pages show the statistics.
        /// </summary>
        public StatisticsViewContext StatisticsViewContext => statisticsViewContext ?? (statisticsViewContext = new StatisticsViewContext
        {
            IsRangeResearchReport = true,
            RangeResearchReportCustomFilter = Result.Header.Report.CustomFilter,
            RangeResearchReportPopup = Result.Header.Report.CustomPopup ?? Result.Header.Report.PopupProfileId.GetEntity<PopupProfile>()?.Popup
        });
        StatisticsViewContext statisticsViewContext;

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// False once the report changed since its data was read, so that it is read again.
        /// </summary>
        public bool IsLoaded
        {
            get { return isLoaded; }
            set
            {
                isLoaded = value;
                RaisePropertyChanged("IsLoaded");
            }
        }
    }
}
