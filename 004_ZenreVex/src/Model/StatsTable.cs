/*
 * Models a protobuf-serialized grid of stats cells kept as a flat list, where each cell carries
 * its own column and row plus optional spans. Rows are appended column by column, and merged cells
 * are placed through ReplaceCell, which drops any cells the merged cell overlaps. Caption lookups
 * use GetCellsRange and the cell comparer to find a header text for a cell. The import and
 * display-filter methods gather each cell's requirements across the whole table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model.Helpers;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class StatsTable : ZenreVex.Common.ProtoObject, IHasFiltersToImport, IHasDisplayFilters, IHasRequiredStatsToImport
    {
        [ProtoMember(1)]
        public int RowCount;

        [ProtoMember(2)]
        public int ColumnCount;

        [ProtoMember(3)]
        public List<StatsTableCell> Cells = new List<StatsTableCell>();

        [ProtoMember(4)]
        public bool DisplayAsTableInHud;

        [ProtoMember(5)]
        public bool ShowOnHero;

        public StatsTable()
        {
        }

        /// <summary>
        /// A table of empty text cells.
        /// </summary>
        public StatsTable(int columnCount, int rowCount)
        {
            // ColumnCount must be set first, because AddRows creates one cell per existing column
            // and would create none while it is still zero.
            ColumnCount = columnCount;
            AddRows(rowCount);
        }

        /// <summary>
        /// Returns true if table has cell which should be always shown
        /// </summary>
        public bool HasCellToShowIfStatisticsProhibited
        {
            get { return Cells.Any(x => x.ShouldBeShownIfStatisticsProhibited); }
        }

        /// <summary>
        /// New rows are numbered from the current RowCount. For example, with 2 columns and
        /// RowCount 3, AddRows(2) adds (0,3), (0,4), (1,3) and (1,4), then RowCount becomes 5.
        /// </summary>
        public void AddRows(int count)
        {
            for (int column = 0; column < ColumnCount; column++)
            {
                for (int row = RowCount; row < count + RowCount; row++)
                {
                    Cells.Add(new StatsTableCell
                    {
                        Column = column,
                        Row = row,
                        Content = new TextCellContent()
                    });
                }
            }

            // This runs even when ColumnCount is zero, so RowCount can grow without any cells
            // being added.
            RowCount += count;
        }

        /// <summary>
        /// Returns all cells with text content only
        /// </summary>
        public IEnumerable<StatsTableCell> TextCells
        {
            get
            {
                // Cells whose text is null or empty are excluded, so blank placeholder cells made
                // by AddRows never appear here.
                return
                    Cells.Where(x => x.TextContent != null && !string.IsNullOrEmpty(x.TextContent.Text));
            }
        }

        /// <summary>
        /// Returns all sorted cells with text content only
        /// </summary>
        public IEnumerable<StatsTableCell> TextCellsSorted
        {
            get { return TextCells.OrderBy(x => x, new StatsTableCellComparer()); }
        }

        /// <summary>
        /// Returns all sorted cells
        /// </summary>
        public IEnumerable<StatsTableCell> CellsSorted
        {
            get { return Cells.OrderBy(x => x, new StatsTableCellComparer()); }
        }

        /// <summary>
        /// Returns null when no cell has that position; if several cells share it, the first in
        /// list order wins.
        /// </summary>
        public StatsTableCell GetCell(int column, int row)
        {
            return
                Cells.FirstOrDefault(
                    x => x.Column == column && x.Row == row);
        }

        /// <summary>
        /// The bounds are inclusive offsets. For example, x=1, dx=0 selects column 1 only, and y=0,
        /// dy=2 selects rows 0 to 2.
        /// </summary>
        public IEnumerable<StatsTableCell> GetCellsRange(int x, int y, int dx, int dy)
        {
            return Cells
                .Where(cell => cell.Column >= x && cell.Column <= x + dx && cell.Row >= y && cell.Row <= y + dy)
                .OrderBy(cell => cell, new StatsTableCellComparer());
        }

        public void ReplaceCell(StatsTableCell cell)
        {
            //search for first entry
            int index = Cells.FindIndex(x => x.Column == cell.Column && x.Row == cell.Row);

            // A position that is not in the list is ignored, so this never adds a cell.
            if (index < 0)
            {
                return;
            }

            Cells[index] = cell;

            //remove all other cells covered by the cell, if cell was merged
            if (cell.ColumnSpan > 1 || cell.RowSpan > 1)
            {
                // The reference check keeps the new cell from removing itself, since it intersects
                // its own area.
                Cells.RemoveAll(x => x != cell && x.Intersects(cell));
            }
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedItemdsIds)
        {
            // Distinct removes filter ids that several cells share; GetDisplayFiltersIds below
            // does not, so its result may repeat ids.
            return Cells.SelectMany(x => x.GetFiltersToImport(importedItemdsIds)).Distinct();
        }

        public override string ToString()
        {
            return "StatsTable {" + ColumnCount + "," + RowCount + "}";
        }

        public string GetColumnName(StatsTableCell cell)
        {
            // The search spans rows 0 through cell.Row in the cell's own column, so the column
            // caption is the first textual cell above or at the cell itself; "99" texts are passed
            // over as captions.
            var columnNameCell = GetCellsRange(cell.Column, 0, 0, cell.Row).OrderBy(x => x, new StatsTableCellComparer()).FirstOrDefault(x => x.IsTextual && !string.IsNullOrWhiteSpace(x.TextContent?.Text) && x.TextContent?.Text != "99");

            if (columnNameCell == null || columnNameCell.TextContent == null) return null;

            string colName = columnNameCell.TextContent.Text;

            return colName?.Replace("\n", " ");
        }

        public string GetRowName(StatsTableCell cell)
        {
            // Searches the cell's row from column 0 through the cell's own column, so the row
            // caption is the first suitable text in comparer order at or left of the cell.
            var rowNameCell = GetCellsRange(0, cell.Row, cell.Column, 0).OrderBy(x => x, new StatsTableCellComparer()).FirstOrDefault(x => x.IsTextual && !string.IsNullOrWhiteSpace(x.TextContent?.Text) && x.TextContent?.Text != "99");

            if (rowNameCell == null || rowNameCell.TextContent == null) return null;

            string colName = rowNameCell.TextContent.Text;

            // Line breaks in the caption become spaces so the name fits on a single line.
            return colName?.Replace("\n", " ");
        }

        public IEnumerable<int> GetDisplayFiltersIds()
        {
            return Cells.SelectMany(x => x.GetDisplayFiltersIds());
        }

        public IEnumerable<RequiredStats> GetRequiredStatsToImport()
        {
            return Cells.SelectMany(x => x.GetRequiredStatsToImport());
        }
    }
}
