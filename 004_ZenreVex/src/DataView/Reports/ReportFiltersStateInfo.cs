using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// The report filters' state to keep: a custom (unsaved) filter, or the path of the active filter
    /// file, and the paths of the recent filter files.
    /// </summary>
    [ProtoContract]
    public class ReportFiltersStateInfo
    {
        [ProtoMember(1)]
        public ReportFilter CustomFilter { get; set; }

        [ProtoMember(2)]
        public string ActiveFilterFile { get; set; }

        [ProtoMember(3)]
        public List<string> LastFiltersFiles { get; set; }
    }
}
