/*
 * Describes one cell of a stats table: its place and span, its content, its style and when it
 * shows. Content is a bare ProtoObject. The typed properties and the import methods cast it and
 * give null or an empty sequence for any other kind, so callers need no type checks.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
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

        /// <summary>
        /// Spans start at 1. A cell covers the columns from Column up to Column + ColumnSpan - 1,
        /// and the rows likewise, as Intersects reads them.
        /// </summary>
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

        [ProtoMember(8)]
        public Templatable<CellBackground> Background { get; set; }

        [ProtoMember(9)]
        public Templatable<BorderOptions> Border { get; set; }

        [ProtoMember(10)]
        public SerializableThickness BorderThickness { get; set; }

        [ProtoMember(11)]
        public SerializableThickness Padding { get; set; }

        /// <summary>
        /// Null while the cell has the default conditions (shown always).
        /// </summary>
        [ProtoMember(12)]
        public DisplayOptions DisplayOptions { get; set; }

        // Kept as WPF's numbers (VerticalCellAlignment): the Model loads where WPF does not.
        [ProtoMember(13)]
        private int verticalAlignment = CellAlignment.Center;

        public VerticalCellAlignment VerticalAlignment
        {
            get => new VerticalCellAlignment(verticalAlignment);
            set => verticalAlignment = value.Value;
        }

        [ProtoMember(14)]
        private int horizontalAlignment = CellAlignment.Center;

        public HorizontalCellAlignment HorizontalAlignment
        {
            get => new HorizontalCellAlignment(horizontalAlignment);
            set => horizontalAlignment = value.Value;
        }

        [ProtoMember(15)]
        public bool ShowOnlyOnHero { get; set; }

        /// <summary>
        /// A new cell's look: two points of padding on each side.
        /// </summary>
        public static StatsTableCell Default => new StatsTableCell { Padding = new SerializableThickness(2, 2, 2, 2) };

        public StatsTableCell()
        {
        }

        /// <summary>
        /// Cells made here get the Default padding; the parameterless constructor leaves Padding
        /// null.
        /// </summary>
        public StatsTableCell(int column, int row, ProtoObject content)
        {
            Column = column;
            Row = row;
            Content = content;
            Padding = Default.Padding;
        }

        /// <summary>
        /// Stores the new options on the first call, so later calls get the same object and
        /// DisplayOptions stops being null.
        /// </summary>
        public DisplayOptions GetOrCreateDisplayOptions()
        {
            return DisplayOptions ?? (DisplayOptions = new DisplayOptions());
        }

        public TextCellContent TextContent => Content as TextCellContent;

        public bool IsTextual => Content is TextCellContent;

        /// <summary>
        /// Null unless the content is a container of a Filter, such as
        /// StatCellContent&lt;Filter&gt;. With EntityId 5 this gives 5, while
        /// ContentExpressionStatId gives null.
        /// </summary>
        public int? ContentFilterId => (Content as IMultiEntityContainer<Filter>)?.EntityId;

        public int? ContentExpressionStatId => (Content as IMultiEntityContainer<ExpressionStat>)?.EntityId;

        /// <summary>
        /// True when the two cells cover a common column and row.
        /// </summary>
        public bool Intersects(StatsTableCell other)
        {
            // The ranges are half-open, so touching edges do not count. A cell at column 1 with
            // span 2 covers columns 1 and 2; against a cell at column 3 the test 3 < 1 + 2 fails,
            // so they do not intersect.
            return Column < other.Column + other.ColumnSpan && other.Column < Column + ColumnSpan
                && Row < other.Row + other.RowSpan && other.Row < Row + RowSpan;
        }

        /// <summary>
        /// Content that takes no part in importing yields an empty sequence rather than null; the
        /// same holds for the two methods below.
        /// </summary>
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

        /// <summary>
        /// Column then row, e.g. "3; 1" for column 3, row 1.
        /// </summary>
        public override string ToString()
        {
            return $"{Column}; {Row}";
        }
    }
}
