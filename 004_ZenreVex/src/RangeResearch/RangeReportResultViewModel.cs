using Common;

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
