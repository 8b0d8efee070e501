using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A range research report: which stored players it takes (room, alias, regs or fish, colour
    /// marker) in which game type, and the stats it counts over their hands (a custom filter, or
    /// the filters of a custom popup); with neither, the players' stored statistics.
    /// </summary>
    [ProtoContract]
    public class RangeReport : MultiEntity
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public int GameTypeOptionId { get; set; }

        [ProtoMember(3)]
        public Rooms? Room { get; set; }

        [ProtoMember(4)]
        public int AliasId { get; set; }

        [ProtoMember(5)]
        public bool IsReg { get; set; }

        [ProtoMember(6)]
        public bool IsFish { get; set; }

        [ProtoMember(7)]
        public Guid ColorMarkerId { get; set; }

        [ProtoMember(8)]
        public int PopupProfileId { get; set; }

        [ProtoMember(9)]
        public Filter CustomFilter { get; set; }

        [ProtoMember(10)]
        public List<Filter> CustomPopupFilters { get; set; } = new List<Filter>();

        public bool IsCustomFilterReport => CustomFilter != null;

        public bool IsCustomPopupReport => CustomPopupFilters.Count > 0;

        public IEnumerable<Filter> StatsToCalculate => IsCustomFilterReport ? new[] { CustomFilter } : CustomPopupFilters.AsEnumerable();

        public bool HasStatsToCalculate => StatsToCalculate.Any();

        public bool HitsAllPlayers()
        {
            return Room == null && AliasId == 0 && !IsReg && !IsFish && ColorMarkerId == Guid.Empty;
        }
    }
}
