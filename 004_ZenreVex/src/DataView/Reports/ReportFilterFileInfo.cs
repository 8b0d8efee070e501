using System.IO;
using Common;

namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// A report filter kept in a file of its own, in the ReportFilter folder under the working
    /// directory with the ".reportfilter" extension, stored with protobuf-net.
    /// </summary>
    public class ReportFilterFileInfo
    {
        public ReportFilterFileInfo(string fileName, ReportFilter filter)
        {
            FileName = fileName;
            Filter = filter;
        }

        public string FileName { get; }

        public ReportFilter Filter { get; }

        public string Name => Path.GetFileNameWithoutExtension(FileName);

        /// <summary>
        /// The path of the file of that name in the report filters' folder.
        /// </summary>
        public static string GetPath(string name)
        {
            return Path.Combine(PathsProvider.GetAbsoluteDir<ReportFilter>(), name + PathsProvider.GetExtension<ReportFilter>());
        }

        /// <summary>
        /// Null when the file is missing or cannot be read.
        /// </summary>
        public static ReportFilterFileInfo Load(string fileName)
        {
            var filter = new SaveLoadObjectProto().TryLoadObject<ReportFilter>(fileName);
            return filter != null ? new ReportFilterFileInfo(fileName, filter) : null;
        }

        public void Save()
        {
            new SaveLoadObjectProto().SaveObject(FileName, Filter);
        }
    }
}
