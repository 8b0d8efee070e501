using System;
using ProtoBuf;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The days a report or the sessions cover, both ends included; a null end is open.
    /// </summary>
    [ProtoContract]
    public class ReportDateRange
    {
        [ProtoMember(1)]
        public DateTime? From;

        [ProtoMember(2)]
        public DateTime? To;

        public bool Hits(DateTime date)
        {
            return (!From.HasValue || date >= From.Value.Date) && (!To.HasValue || date < To.Value.Date.AddDays(1));
        }
    }
}
