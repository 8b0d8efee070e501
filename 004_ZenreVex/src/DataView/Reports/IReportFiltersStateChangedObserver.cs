namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// Told each time the applied report filter, the active filter file or the recent files change.
    /// </summary>
    public interface IReportFiltersStateChangedObserver
    {
        void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool silent);
    }
}
