using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A range research report: which stored players it takes (room, alias, regs or fish, colour
    /// marker, base stats, an expression over their stats) in which game type, and the stats it counts over their hands (a custom filter, or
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
        public Popup CustomPopup { get; set; }

        /// <summary>
        /// The players' VPIP, PFR and hands must lie in these ranges.
        /// </summary>
        [ProtoMember(11)]
        public BaseStatsRange BaseStatsRange { get; set; } = new BaseStatsRange();

        /// <summary>
        /// A boolean expression over the players' stats, named by their filters; empty for none.
        /// </summary>
        [ProtoMember(12)]
        public string Expression { get; set; }

        public bool IsCustomFilterReport => CustomFilter != null;

        public bool IsCustomPopupReport => CustomPopup != null;

        /// <summary>
        /// The custom filter, or the filters of the custom popup's cells.
        /// </summary>
        public IEnumerable<Filter> StatsToCalculate => IsCustomFilterReport
            ? new[] { CustomFilter }
            : (CustomPopup?.GetAllCells() ?? new List<StatsTableCell>()).Where(x => x.ContentFilterId != null)
                .Select(x => x.ContentFilterId.Value.GetEntity<Filter>()).Where(x => x != null).Distinct();

        public bool HasStatsToCalculate => StatsToCalculate.Any();

        public bool HitsAllPlayers()
        {
            return Room == null && AliasId == 0 && !IsReg && !IsFish && ColorMarkerId == Guid.Empty
                && (BaseStatsRange?.IsDefault ?? true) && string.IsNullOrWhiteSpace(Expression);
        }
    }

    /// <summary>
    /// Ranges of a player's base stats (VPIP and PFR in percent, hands); a range left null takes
    /// every player (0-100%, any number of hands).
    /// </summary>
    [ProtoContract]
    public class BaseStatsRange
    {
        [ProtoMember(1)]
        public Range Vpip { get; set; }

        [ProtoMember(2)]
        public Range Pfr { get; set; }

        [ProtoMember(3)]
        public Range Hands { get; set; }

        public bool IsDefault => (Vpip ?? ZenreVex.Range.ZeroTo100).Equals(ZenreVex.Range.ZeroTo100)
            && (Pfr ?? ZenreVex.Range.ZeroTo100).Equals(ZenreVex.Range.ZeroTo100) && (Hands ?? ZenreVex.Range.ZeroToInf).IsZeroToInf;

        /// <summary>
        /// Null stats (no built hands) count as none.
        /// </summary>
        public bool Contains(BaseStats stats)
        {
            stats = stats ?? new BaseStats();
            return (Vpip ?? ZenreVex.Range.ZeroTo100).Contains(stats.Vpip) && (Pfr ?? ZenreVex.Range.ZeroTo100).Contains(stats.Pfr)
                && (Hands ?? ZenreVex.Range.ZeroToInf).Contains(stats.Hands);
        }
    }
}
