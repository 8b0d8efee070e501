/*
 * Keeps a movable position on a StatsTable and moves it by offsets, absolute coordinates, matching
 * text, or by scanning for labelled rows and columns. Each move looks up its target through Table
 * and throws InvalidOperationException when no cell exists there, which leaves Cell null after a
 * failed coordinate or text move. Moves return the cursor itself, so calls chain, for example
 * To("Total").Down().RetrieveStatOrThrow(). Table must be assigned before any move. The Retrieve
 * methods finish a chain by turning the current cell's stored ids into a Filter or ExpressionStat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Model.Helpers;

namespace ZenreVex.Packages
{
    public class StatsTableCursor
    {
        public StatsTable Table;

        public StatsTableCell Cell;

        /// <summary>
        /// Column of the current cell, or 0 when no cell is set; setting it keeps the current row
        /// and throws if the target cell is missing.
        /// </summary>
        public int X
        {
            get
            {
                return Cell?.Column ?? 0;
            }
            set
            {
                // Y is read before Cell is replaced, so the move stays in the current row.
                Cell = Table.GetCell(value, Y);
                if (Cell == null)
                    throw new InvalidOperationException($"Can't set cursor to an empty cell {value}; {Y}");
            }
        }

        public int Y
        {
            get
            {
                return Cell?.Row ?? 0;
            }
            set
            {
                Cell = Table.GetCell(X, value);
                if (Cell == null)
                    throw new InvalidOperationException($"Can't set cursor to a non existing cell {X}; {value}");
            }
        }

        public StatsTableCursor To(StatsTableCell cell)
        {
            if (cell == null)
                throw new ArgumentNullException(nameof(cell));
            Cell = cell;
            return this;
        }

        public StatsTableCursor To(int x, int y)
        {
            Cell = Table.GetCell(x, y);
            if (Cell == null)
                throw new InvalidOperationException($"Can't set cursor to a non existing cell {x}; {y}");
            return this;
        }

        public StatsTableCursor To(string cellText, bool ignoreCase = true)
        {
            // Takes the first match in TextCellsSorted order, so with duplicate labels the
            // earliest cell in that order wins.
            Cell = Table.TextCellsSorted.FirstOrDefault(x => CompareCellText(cellText, x.TextContent.Text, ignoreCase));
            if (Cell == null)
                throw new InvalidOperationException($"Can't set cursor to a non existing cell. {nameof(cellText)}={cellText}");
            return this;
        }

        /// <summary>
        /// Two nulls count as equal, and one null never matches. Otherwise newlines become spaces
        /// and outer whitespace is trimmed, so "Total\n" and " total" match when ignoreCase is
        /// true.
        /// </summary>
        public static bool CompareCellText(string text1, string text2, bool ignoreCase = true)
        {
            if (text1 == null)
                return text2 == null;
            if (text2 == null)
                return false;

            if (ignoreCase)
                return text1.Replace("\n", " ").Trim().ToLower() == text2.Replace("\n", " ").Trim().ToLower();
            return text1.Replace("\n", " ").Trim() == text2.Replace("\n", " ").Trim();
        }

        public StatsTableCursor Down(int dy = 1)
        {
            // Goes through the Y setter, so a negative dy moves up and a missing target cell
            // throws.
            Y = Y + dy;
            return this;
        }

        public StatsTableCursor Up(int dy = 1)
        {
            Y = Y - dy;
            return this;
        }

        public StatsTableCursor Right(int dx = 1)
        {
            X = X + dx;
            return this;
        }

        public StatsTableCursor Left(int dx = 1)
        {
            X = X - dx;
            return this;
        }

        public StatsTableCursor RightTo99()
        {
            // Looks right of the cursor in the same row for the first textual cell whose trimmed
            // text is "99". Non-textual cells are skipped and never dereferenced.
            var cell = Table.GetCellsRange(X + 1, Y, Table.ColumnCount - X - 2, 0).FirstOrDefault(x => x.IsTextual ? x.TextContent.Text?.Trim() == "99" : false);
            if (cell == null)
                throw new InvalidOperationException($"99 cell not found to the right from {X}, {Y} ({Cell})");
            To(cell);
            return this;
        }

        public StatsTableCursor DownTo99()
        {
            // Does the same search downward in the current column.
            var cell = Table.GetCellsRange(X, Y + 1, 0, Table.RowCount - Y - 2).FirstOrDefault(x => x.IsTextual ? x.TextContent.Text?.Trim() == "99" : false);
            if (cell == null)
                throw new InvalidOperationException($"99 cell not found to the down to {X}, {Y} ({Cell})");
            To(cell);
            return this;
        }

        public IEnumerable<StatsTableCell> GetCellsRange(int dx, int dy)
        {
            // Orders the range with StatsTableCellComparer so callers get a stable order.
            return Table.GetCellsRange(X, Y, dx, dy).OrderBy(x => x, new StatsTableCellComparer());
        }

        public IEnumerable<StatsTableCell> GetLeftCells()
        {
            // Takes the row's cells from column 0 up to X, nearest column first.
            return Table.GetCellsRange(0, Y, X, 0).OrderByDescending(x => x.Column);
        }

        /// <summary>
        /// Unlike the move methods, this only reads the cell and returns whatever GetCell gives for
        /// a missing cell, without throwing.
        /// </summary>
        public StatsTableCell GetCell(int dx, int dy)
        {
            return Table.GetCell(X + dx, Y + dy);
        }

        public StatsTableCursor ToColumnStart()
        {
            To(X, 0);
            return this;
        }

        public StatsTableCursor ToRowStart()
        {
            To(0, Y);
            return this;
        }

        public StatsTableCursor ToLocalColumnStart()
        {
            StatsTableCell cell = null;
            // Walks upward from the row above, skipping empty and non-textual cells, and stops at
            // the nearest textual cell.
            for (int i = Y - 1; i >= 0; i--)
            {
                cell = Table.GetCell(X, i);

                if (cell == null || !cell.IsTextual)
                    continue;

                To(cell);
                return this;
            }
            // If no textual cell is found, it falls back to row 0 of the column. At Y = 0 the loop
            // never runs. To throws ArgumentNullException if row 0 has no cell either.
            To(cell ?? Table.GetCell(X, 0));
            return this;
        }

        public StatsTableCursor ToRowUp(string rowName)
        {
            StatsTableCell cell = null;

            // Rows where column X has no cell are skipped. A row matches when any cell from column
            // 0 to X in that row has text equal to rowName.
            for (int y = Y - 1; y >= 0; y--)
            {
                cell = Table.GetCell(X, y);
                if (cell == null)
                    continue;

                if (Table.GetCellsRange(0, y, X, 0).Any(x => CompareCellText(rowName, x.TextContent?.Text)))
                {
                    To(cell);
                    return this;
                }
            }

            throw new InvalidOperationException($"Can't find row with title {rowName} upper then {Y}");
        }

        public StatsTableCursor ToRowDown(string rowName)
        {
            StatsTableCell cell = null;
            // Mirrors ToRowUp, scanning downward to the last row.
            for (int y = Y + 1; y < Table.RowCount; y++)
            {
                cell = Table.GetCell(X, y);
                if (cell == null)
                    continue;

                if (Table.GetCellsRange(0, y, X, 0).OrderBy(x => x, new StatsTableCellComparer()).Any(x => CompareCellText(rowName, x.TextContent?.Text)))
                {
                    To(cell);
                    return this;
                }
            }

            throw new InvalidOperationException($"Can't find row with title {rowName} down to {Y}");
        }

        public StatsTableCursor ToColumnRight(string columnName)
        {
            StatsTableCell cell = null;
            // Scans right for a column that has a cell in the current row and whose cells from row
            // 0 down to Y contain columnName.
            for (int column = X + 1; column < Table.ColumnCount; column++)
            {
                cell = Table.GetCell(column, Y);
                if (cell == null)
                    continue;

                if (Table.GetCellsRange(column, 0, 0, Y).OrderBy(x => x, new StatsTableCellComparer()).Any(x => CompareCellText(columnName, x.TextContent?.Text)))
                {
                    To(cell);
                    return this;
                }
            }

            throw new InvalidOperationException($"Can't find row with title {columnName} righter then {Cell}");
        }

        public Filter RetrieveStatOrThrow()
        {
            int? filterId;
            // Throws when there is no current cell or it holds no filter id. The message names the
            // column and row to help locate the cell.
            if (Cell?.ContentFilterId == null)
                throw new InvalidOperationException($"No filter in cell ({Cell}) [{Table.GetColumnName(Cell)}] [{Table.GetRowName(Cell)}]");
            filterId = Cell.ContentFilterId;
            return filterId.Value.GetFilter();
        }

        public ExpressionStat RetrieveExpressionStatOrThrow()
        {
            int? expressionStatId;
            // Follows the same check as RetrieveStatOrThrow, then resolves the id through
            // GetEntityOrThrow.
            if (Cell?.ContentExpressionStatId == null)
                throw new InvalidOperationException($"No expression stat in cell ({Cell}) [{Table.GetColumnName(Cell)}] [{Table.GetRowName(Cell)}]");
            expressionStatId = Cell.ContentExpressionStatId;
            return expressionStatId.Value.GetEntityOrThrow<ExpressionStat>();
        }
    }
}
