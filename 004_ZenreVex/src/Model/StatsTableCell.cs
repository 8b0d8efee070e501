using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>
    /// A cell of a stats table; a merged cell spans more than one column or row.
    /// </summary>
    [ProtoContract]
    public class StatsTableCell
    {
        [ProtoMember(1)]
        public int Column { get; set; }

        [ProtoMember(2)]
        public int Row { get; set; }

        [ProtoMember(3)]
        public int ColumnSpan { get; set; } = 1;

        [ProtoMember(4)]
        public int RowSpan { get; set; } = 1;

        [ProtoMember(5)]
        public ProtoObject Content { get; set; }

        [ProtoMember(6)]
        public bool ShouldBeShownIfStatisticsProhibited { get; set; }

        [ProtoMember(7)]
        public bool IsDisplayOptionsHidden { get; set; }

        public TextCellContent TextContent => Content as TextCellContent;

        public bool IsTextual => Content is TextCellContent;

        public int? ContentFilterId => (Content as IMultiEntityContainer<Filter>)?.EntityId;

        public int? ContentExpressionStatId => (Content as IMultiEntityContainer<ExpressionStat>)?.EntityId;

        /// <summary>
        /// True when the two cells cover a common column and row.
        /// </summary>
        public bool Intersects(StatsTableCell other)
        {
            return Column < other.Column + other.ColumnSpan && other.Column < Column + ColumnSpan
                && Row < other.Row + other.RowSpan && other.Row < Row + RowSpan;
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds)
        {
            return (Content as IHasFiltersToImport)?.GetFiltersToImport(importedItemdsIds) ?? Enumerable.Empty<int>();
        }

        public IEnumerable<int> GetDisplayFiltersIds()
        {
            return (Content as IHasDisplayFilters)?.GetDisplayFiltersIds() ?? Enumerable.Empty<int>();
        }

        public IEnumerable<RequiredStats> GetRequiredStatsToImport()
        {
            return (Content as IHasRequiredStatsToImport)?.GetRequiredStatsToImport() ?? Enumerable.Empty<RequiredStats>();
        }

        public override string ToString()
        {
            return $"{Column}; {Row}";
        }
    }
}
