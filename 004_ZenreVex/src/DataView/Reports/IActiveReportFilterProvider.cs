namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// The report filter now applied, and the file it came from (null for a custom filter).
    /// </summary>
    public interface IActiveReportFilterProvider
    {
        ReportFilter ActiveFilter { get; }

        string ActiveFilterFilePath { get; }
    }
}
