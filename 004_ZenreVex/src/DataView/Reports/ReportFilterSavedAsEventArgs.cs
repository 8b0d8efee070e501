using System;

namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// A report filter written to a file: the file, and the path of the filter's file before (null
    /// when it had none).
    /// </summary>
    public class ReportFilterSavedAsEventArgs : EventArgs
    {
        public ReportFilterSavedAsEventArgs(ReportFilterFileInfo reportFilterFileInfo, string previousPath)
        {
            ReportFilterFileInfo = reportFilterFileInfo;
            PreviousPath = previousPath;
        }

        public ReportFilterFileInfo ReportFilterFileInfo { get; }

        public string NewPath => ReportFilterFileInfo.FileName;

        public string PreviousPath { get; }
    }
}
