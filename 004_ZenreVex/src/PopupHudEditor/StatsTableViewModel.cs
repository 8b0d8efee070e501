/*
 * Editing commands for a stats table grid: style and cell copy/paste through the shared Buffer,
 * clearing, mass cloning, and inserting or deleting rows and columns. Cells are placed by Column
 * and Row and may be merged through ColumnSpan and RowSpan. Structural edits change the table
 * size, adjust merged spans, add or remove cells, and then move the rest with ShiftCells.
 * ShiftCells pushes its own inverse onto UndoRedoManager. Most commands open an UndoTransaction,
 * so one user action with many inner steps is undone as a unit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
     public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
     {
          /// <summary>
          /// Reads a CellStyle from the Buffer and applies it to every selected cell not in read
          /// mode. Each cell gets its own CloneByProto result rather than the one buffered
          /// instance. The transaction is opened even when the buffer holds no style.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void PasteStyleExecute()
          {
               using (new UndoTransaction(UndoRedoManager, "PasteStyle"))
               {
                    var style = Buffer.GetData<CellStyle>();
                    if (style != null)
                         foreach (var cell in SelectedCells.Where(x => !x.IsInReadMode))
                              cell.ApplyStyle(style.CloneByProto());
               }
          }

          /// <summary>
          /// Stores a clone of the focused cell's style in the Buffer for PasteStyleExecute to
          /// read; it does not go through undo, since it leaves the table unchanged.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void CopyStyleExecute()
          {
               Buffer.SetData(new ObjectCopierProto().Clone(FocusedCell.GetStyle()));
          }

          /// <summary>
          /// Keeps the focus near the deleted column. For example, with focus at (3,1) in a
          /// four-column table, column 3 is deleted and nothing is left at (3,1), so (2,1) gets the
          /// focus.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void DeleteColumnExecute()
          {
               // Coordinates are captured first, because DeleteColumn moves and removes cells, and
               // the focused cell may be removed.
               var focuedColumn = FocusedCell.Column;
               var focusedRow = FocusedCell.Row;

               DeleteColumn(FocusedCell.Column);
               var cell = GetCell(focuedColumn, focusedRow) ?? GetCell(focuedColumn - 1, focusedRow);
               if (cell != null)
                    cell.IsFocused = true;
          }

          /// <summary>
          /// The same as DeleteColumnExecute for rows: focus goes to whatever cell now sits at the
          /// old coordinates, or to the one just above.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void DeleteRowExecute()
          {
               if (FocusedCell == null)
                    return;

               var focusedColumn = FocusedCell.Column;
               var focusedRow = FocusedCell.Row;
               DeleteRow(FocusedCell.Row);
               var cell = GetCell(focusedColumn, focusedRow) ?? GetCell(focusedColumn, focusedRow - 1);
               if (cell == null)
                    return;
               cell.IsFocused = true;
          }

          /// <summary>
          /// The dialog receives the distinct filter ids of the selection. A null result ends the
          /// command with no changes, and no transaction is opened.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void MassCloneExecute()
          {
               var result = Workflow.Get<IMassCloneDialogService>().ShowDialog(GetSelectedFilterIds().Distinct().ToList());
               if (result == null)
                    return;
               using (new UndoTransaction(UndoRedoManager, "Mass Clone"))
               {
                    var cloneHelper = new MassCloneHelper();
                    cloneHelper.CloneSelectedCellsInserted(this, result);
               }
          }

          /// <summary>
          /// Groups every ClearContent call into one undo step, so clearing a selection is undone
          /// at once.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void ClearCells(IEnumerable<StatsTableCellViewModel> cells)
          {
               using (new UndoTransaction(UndoRedoManager, "Clear cells"))
               {
                    cells.ForEach(cell => cell.ClearContent());
               }
          }

          /// <summary>
          /// Stores the cells in the Buffer relative to a top-left origin. For example, cells in
          /// columns 2-3 and rows 5-6 are stored as columns 0-1 and rows 0-1, with minColumn 2 and
          /// minRow 5 kept alongside. An empty list returns early and leaves the Buffer unchanged.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void CopyCells(IList<StatsTableCellViewModel> cells, bool toCut = false)
          {
               if (cells.Count == 0)
                    return;

               var minColumn = cells.Min(x => x.Column);
               var minRow = cells.Min(x => x.Row);
               var tableCells = cells.Select(cell => cell.ToModel()).ToList();
               tableCells.ForEach(cell => cell.Column -= minColumn);
               tableCells.ForEach(cell => cell.Row -= minRow);
               Buffer.SetData(new CopyStatsTableCellsData(tableCells, toCut, this, minColumn, minRow));
          }

          /// <summary>
          /// Pastes cells laid out from (0,0), as CopyCells stores them, with the focused cell as
          /// the top-left anchor. A focused cell is required.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void PasteCells(IList<StatsTableCell> cells)
          {
               if (cells.Count == 0)
                    return;

               using (new UndoTransaction(UndoRedoManager, "Paste cells"))
               {
                    // Width and height come from the largest origin coordinates only; spans are
                    // not included. For example, pasted columns 0 and 2 give a width of 3.
                    var copyableCellsWidth = cells.Max(x => x.Column) + 1;
                    var copyableCellsHeight = cells.Max(x => x.Row) + 1;
                    var focusedCell = FocusedCell;
                    // from is the anchor column and to is the anchor row.
                    var from = focusedCell.Column;
                    var to = focusedCell.Row;

                    var maxColumn = from + copyableCellsWidth - 1;
                    var maxRow = to + copyableCellsHeight - 1;

                    // For each target row whose range from..maxColumn is not reported default by
                    // IsCellsDefault, a row is inserted at that index, which pushes the existing
                    // content down. The next iteration then examines that same content one row
                    // lower.
                    for (var row = to; row <= maxRow; row++)
                         if (!IsCellsDefault(from, row, maxColumn, row))
                              if (row <= RowsCount)
                                   AddRow(row);

                    // Grows the table until maxRow fits. Each AddRow(RowsCount - 1) inserts before
                    // the last row. For example, with 5 rows and maxRow 6, it runs twice to reach
                    // 7 rows.
                    while (maxRow + 1 > RowsCount)
                         AddRow(RowsCount - 1);

                    while (maxColumn + 1 > ColumnsCount)
                         AddColumn(ColumnsCount - 1);

                    // Each pasted cell gets a new view model over a clone, offset by the anchor.
                    foreach (var cell in cells)
                    {
                         var cellVm = new StatsTableCellViewModel(this, cell.CloneByProto(), UndoRedoManager, false);

                         cellVm.Column += from;
                         cellVm.Row += to;

                         // A single cell replaces the cell at its target. A merged cell removes
                         // every cell whose origin lies inside its span rectangle, so no two
                         // origins overlap.
                         if (cellVm.ColumnSpan == 1 && cellVm.RowSpan == 1)
                         {
                              RemoveCell(GetCell(cellVm.Column, cellVm.Row));
                         }
                         else
                         {
                              Cells.Where(x => x.Column >= cellVm.Column && x.Column < cellVm.Column + cellVm.ColumnSpan && x.Row >= cellVm.Row && x.Row < cellVm.Row + cellVm.RowSpan).ToList().ForEach(RemoveCell);
                         }

                         AddCell(cellVm, true);
                    }
               }
          }

          /// <summary>
          /// Inserts an empty column at index; it does nothing in read or design mode. The count
          /// grows first, and then cells at column index and beyond shift right to free that
          /// column.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void AddColumn(int index)
          {
               if (IsReadMode || DesignModeManager.IsInDesignMode)
                    return;

               var refIndex = index;
               using (new UndoTransaction(UndoRedoManager, "Add column"))
               {
                    SetColumnsCount(ColumnsCount + 1);

                    ShiftCells(refIndex, 0, 1, 0);

                    // Merged cells that span the insert point are widened to cover the new
                    // column; every other row gets a fresh empty text cell there.
                    var cellsBeforeColumn = Cells.Where(x => x.Column < refIndex && x.Column + x.ColumnSpan > refIndex).ToList();
                    // Tracks the widened cells. For example, a cell at column 1 with ColumnSpan 2
                    // and RowSpan 2, with the insert at 2, is found on both of its rows but grows
                    // only once, to span 3.
                    var columnSpancedCells = new List<StatsTableCellViewModel>();

                    for (var row = 0; row < RowsCount; row++)
                    {
                         var cellBefore = cellsBeforeColumn.FirstOrDefault(x => x.Row <= row && x.Row + x.RowSpan > row);
                         if (cellBefore != null && !columnSpancedCells.Contains(cellBefore))
                         {
                              cellBefore.IncrementColumnSpan();
                              columnSpancedCells.Add(cellBefore);
                         }
                         else if (cellBefore == null)
                         {
                              // Filler cells are created only where no merged cell covers the new
                              // column.
                              AddCell(new StatsTableCellViewModel(this, new StatsTableCell(refIndex, row, new TextCellContent()), UndoRedoManager, false), true);
                         }
                    }
               }
          }

          /// <summary>
          /// Shrinks the count, narrows merged cells that start left of index and cover it, removes
          /// all cells whose origin is in that column, then moves later columns left. For example,
          /// deleting column 4 makes a cell at column 3 with span 2 span 1, and cells from column 5
          /// move to 4.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void DeleteColumn(int index)
          {
               if (IsReadMode || DesignModeManager.IsInDesignMode)
                    return;

               var refIndex = index;
               using (new UndoTransaction(UndoRedoManager, "Delete column"))
               {
                    SetColumnsCount(ColumnsCount - 1);

                    foreach (var cell in GetWideCells().Where(x => x.Column < refIndex && x.Column + x.ColumnSpan > refIndex))
                         cell.DecrementColumnSpan();

                    Cells.Where(x => x.Column == refIndex).ToList().ForEach(RemoveCell);

                    ShiftCells(refIndex + 1, 0, -1, 0);
               }
          }

          /// <summary>
          /// indexes must be non-empty, since Max throws on an empty list. Its Count is subtracted
          /// as given, so each entry, duplicates included, reduces ColumnsCount.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void DeleteColumns(List<int> indexes)
          {
               if (IsReadMode || DesignModeManager.IsInDesignMode)
                    return;

               var columnDeleteCount = indexes.Count;
               var maxColumn = indexes.Max();

               using (new UndoTransaction(UndoRedoManager, "Delete Columns"))
               {
                    SetColumnsCount(ColumnsCount - columnDeleteCount);

                    // Removal and span passes use the original indexes, before any shift. A merged
                    // cell covering two deleted columns is narrowed twice; for example, columns
                    // 1-4 with 2 and 3 deleted give span 2.
                    Cells.Where(x => indexes.Contains(x.Column))
                         .ToList()
                         .ForEach(RemoveCell);

                    // Indexes are sorted ascending before the span pass, which walks them in that
                    // order; the shift pass walks them back.
                    indexes.SortBy(a => a);
                    var cells = GetWideCells();
                    foreach (var index in indexes)
                         cells.Where(x => x.Column < index && x.Column + x.ColumnSpan > index).ForEach(x => x.DecrementColumnSpan());

                    // From the last index back, so the indexes still to come have not moved yet.
                    indexes.AsEnumerable().Reverse().ForEach(idx => ShiftCells(idx + 1, 0, -1, 0));
               }
          }

          /// <summary>
          /// index may equal RowsCount, which appends a row at the bottom; anything larger throws.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void AddRow(int index)
          {
               if (IsReadMode || DesignModeManager.IsInDesignMode)
                    return;

               var refIndex = index;
               if (refIndex > RowsCount)
                    throw new InvalidOperationException(string.Format("Trying to add row with {0} = {1} into table with RowCount = {2}", 
                         nameof(index),
                         refIndex,
                         RowsCount));

               using (new UndoTransaction(UndoRedoManager, "Add row"))
               {
                    SetRowsCount(RowsCount + 1);

                    // Rows at refIndex and below move down one before filler cells are added at
                    // refIndex.
                    ShiftCells(0, refIndex, 0, 1);
                    // Mirrors AddColumn: merged cells that span the insert point are stretched
                    // down once each, and every other column gets a new empty text cell.
                    var cellsBeforeRow = Cells.Where(x => x.Row < refIndex && x.Row + x.RowSpan > refIndex).ToList();
                    var rowSpancedCells = new List<StatsTableCellViewModel>();

                    for (var col = 0; col < ColumnsCount; col++)
                    {
                         var cellBefore = cellsBeforeRow.FirstOrDefault(x => x.Column <= col && x.Column + x.ColumnSpan > col);
                         if (cellBefore != null && !rowSpancedCells.Contains(cellBefore))
                         {
                              cellBefore.IncrementRowSpan();
                              rowSpancedCells.Add(cellBefore);
                         }
                         else if (cellBefore == null)
                         {
                              AddCell(new StatsTableCellViewModel(this, new StatsTableCell(col, refIndex, new TextCellContent()), UndoRedoManager, false), true);
                         }
                    }
               }
          }

          /// <summary>
          /// The row counterpart of DeleteColumn: merged cells crossing the row shrink by one,
          /// cells starting on it are removed, and the rows below move up.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void DeleteRow(int index)
          {
               if (IsReadMode || DesignModeManager.IsInDesignMode)
                    return;

               var refIndex = index;
               using (new UndoTransaction(UndoRedoManager, "Delete row"))
               {
                    SetRowsCount(RowsCount - 1);

                    foreach (var cell in GetWideCells().Where(x => x.Row < refIndex && x.Row + x.RowSpan > refIndex))
                         cell.DecrementRowSpan();

                    Cells.Where(x => x.Row == refIndex).ToList().ForEach(RemoveCell);

                    ShiftCells(0, refIndex + 1, 0, -1);
               }
          }

          /// <summary>
          /// The row counterpart of DeleteColumns, with the same rules: the list must be non-empty,
          /// and each entry reduces RowsCount.
          /// </summary>
          [MethodImpl(MethodImplOptions.NoInlining)]
          public void DeleteRows(List<int> indexes)
          {
               if (IsReadMode || DesignModeManager.IsInDesignMode)
                    return;

               var rowsDeleteCount = indexes.Count;
               var maxRow = indexes.Max();

               using (new UndoTransaction(UndoRedoManager, "Delete Rows"))
               {
                    SetRowsCount(RowsCount - rowsDeleteCount);

                    Cells.Where(x => indexes.Contains(x.Row))
                         .ToList()
                         .ForEach(RemoveCell);

                    indexes.SortBy(a => a);

                    var cells = GetWideCells();
                    foreach (var index in indexes)
                         cells.Where(x => x.Row < index && x.Row + x.RowSpan > index).ForEach(x => x.DecrementRowSpan());

                    // In reverse order; for example, deleting rows 1 and 3 shifts from row 4 first
                    // and then from row 2, so a cell at row 5 ends at row 3.
                    indexes.AsEnumerable().Reverse().ForEach(idx => ShiftCells(0, idx + 1, 0, -1));
               }
          }

          [MethodImpl(MethodImplOptions.NoInlining)]
          public void ShiftCells(int startColumn, int startRow, int dx, int dy)
          {
               // Records the inverse shift before moving anything: the moved cells start dx, dy
               // further on, and move back from there. Only cells at or beyond both start
               // coordinates move; for example, (startColumn 3, startRow 0, dx -1) moves every cell
               // in column 3 and beyond one column left, and undo moves those from column 2 on
               // back right.
               UndoRedoManager.Push(vm => { vm.ShiftCells(startColumn + dx, startRow + dy, -dx, -dy); }, this);

               // Neither bounds nor the counts are checked here. Add callers grow the count before
               // shifting, and Delete callers remove the vacated line's cells first, so the moved
               // cells land on freed coordinates.
               foreach (var cell in Cells.Where(x => x.Column >= startColumn && x.Row >= startRow))
               {
                    cell.Column += dx;
                    cell.Row += dy;
               }
          }
     }
}
