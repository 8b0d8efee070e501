/*
 * Computes layout geometry and selection visuals for a grid of stats table cells that may span
 * several columns or rows. Column widths and row heights are inferred from the actual sizes of the
 * cells covering them, then summed into cell, column and row bounds used to hit-test rectangular
 * areas. SelectCell, FocusCell and UnfocusCell keep SelectedCells and FocusedCell in step, and the
 * collection's change handler refreshes the empty flag and the display-options marker. Dropping a
 * postflop diagram first previews the target range on drag-over, then, inside one undo
 * transaction, grows the table if needed, merges the covered cells and installs the diagram.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using HandEvaluator;
using KellermanSoftware.CompareNetObjects;

#endregion

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Класс описывает ViewModel таблицы статистики, которая состоит из ячеек
    /// </summary>
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        #region DisplayOptions

        /// <summary>
        /// Обновить состояние маркера для того, чтобы указать, что ячейка не соответствует фильтрам
        /// </summary>
        public void UpdateDisplayOptionsMarkerOnSelection()
        {
            var selectedCellCount = SelectedCells.Count;
            // Nothing is done when the selection is empty or has 100 or more cells, so large
            // selections skip the deep comparisons below.
            if (selectedCellCount < 1 || selectedCellCount >= 100) return;

            // Markers are cleared before the checks, so a failed check leaves every selected cell
            // unmarked.
            ResetDisplayOptionsMarkers(SelectedCells);

            // Проверяем что все выделенные ячейки имеют одинаковые параметры фильтрации
            var firstOptions = SelectedCells[0].DisplayOptions.GetModel();

            // CompareLogic deep-compares each cell's display options model with the first one. If
            // the first cell has default options, or any cell differs, no marker is shown.
            if (firstOptions.IsDefault() || SelectedCells.Any(cell => !new CompareLogic().Compare(cell.DisplayOptions.GetModel(), firstOptions).AreEqual))
                return;

            // One marker stands for the whole selection and is placed on the cell picked by
            // GetTopRightCell.
            var topCell = GetTopRightCell(SelectedCells);
            topCell.IsDisplayOptionsMarkerShown = true;
        }

        #endregion

        /// <summary>
        /// Обновить границы выделения у всех ячеек
        /// </summary>
        public void UpdateSelectionBorders()
        {
            // The grid is indexed [column][row] and sized from ColumnsCount and RowsCount, so
            // every selected cell's coordinates must lie inside the table.
            var isShow = new bool[ColumnsCount][];
            for (var i = 0; i < ColumnsCount; i++)
            {
                isShow[i] = new bool[RowsCount];
            }

            // Only a cell's origin position is marked; positions covered just by its span stay
            // false.
            foreach (var cell in SelectedCells.Where(c => c.IsSelected))
            {
                isShow[cell.Column][cell.Row] = true;
            }

            foreach (var cell in SelectedCells.Where(c => c.IsSelected))
            {
                var row = cell.Row;
                var col = cell.Column;
                // An edge shared with another selected cell gets thickness 0 and an outer edge
                // gets 1, so a contiguous block draws one outline. For example, with (col 0, row
                // 0) and (col 1, row 0) selected, the first gets right 0 and the second left 0.
                double left = col > 0 && isShow[col - 1][row] ? 0 : 1;
                double top = row > 0 && isShow[col][row - 1] ? 0 : 1;
                double right = col != ColumnsCount - 1 && isShow[col + 1][row] ? 0 : 1;
                double bottom = row != RowsCount - 1 && isShow[col][row + 1] ? 0 : 1;

                cell.SelectionBorderThickness = new Thickness(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Получить количество пикселей, которое занимает столбец
        /// </summary>
        /// <param name="column">Столбец</param>
        /// <returns>Количество пикселей</returns>
        public double GetColumnActualWidth(int column)
        {
            // If a cell with ColumnSpan 1 covers the column, its width is exact and returned at
            // once. Otherwise the whole width of the covering cell with the smallest span is
            // returned. For example, if only a cell spanning columns 2–3 with width 60 covers
            // column 2, the result is 60. If no cell covers the column, the result is 0.
            var minColumnSpan = int.MaxValue;
            var width = 0.0;

            foreach (var cell in Cells.Where(c => c.Column <= column && column < c.Column + c.ColumnSpan))
            {
                if (cell.ColumnSpan == 1)
                {
                    return cell.ActualWidth;
                }

                if (cell.ColumnSpan < minColumnSpan)
                {
                    minColumnSpan = cell.ColumnSpan;
                    width = cell.ActualWidth;
                }
            }

            return width;
        }

        /// <summary>
        /// Получить ширину группы столбцов
        /// </summary>
        /// <param name="startColumn">С какого столбца</param>
        /// <param name="columnSpan">Сколько столбцов</param>
        /// <returns>Ширина в псевдопикселях</returns>
        public double GetColumnsActualWidth(int startColumn, int columnSpan)
        {
            var width = 0.0;
            // Each column is measured on its own, so when no single-span cell exists, a merged
            // cell's full width can be counted once per column it covers.
            for (var i = startColumn; i < startColumn + columnSpan; i++)
            {
                width += GetColumnActualWidth(i);
            }

            return width;
        }

        /// <summary>
        /// Получить количество пикселей, которое занимает строка
        /// </summary>
        /// <param name="row">Строка</param>
        /// <returns>Количество пикселей</returns>
        public double GetRowActualHeight(int row)
        {
            // Mirrors GetColumnActualWidth for rows: a single-span cell gives the exact height,
            // otherwise the height of the covering cell with the smallest RowSpan is used, or 0 if
            // none covers the row.
            var minRowSpan = int.MaxValue;
            var height = 0.0;

            foreach (var cell in Cells.Where(c => c.Row <= row && row < c.Row + c.RowSpan))
            {
                if (cell.RowSpan == 1)
                {
                    return cell.ActualHeight;
                }

                if (cell.RowSpan >= minRowSpan)
                {
                    continue;
                }

                minRowSpan = cell.RowSpan;
                height = cell.ActualHeight;
            }

            return height;
        }

        /// <summary>
        /// Получить высоту части строк
        /// </summary>
        /// <param name="startRow">С какой строки</param>
        /// <param name="rowSpan">Сколько строк</param>
        /// <returns>Высота в псевдопикселях</returns>
        public double GetRowsActualHeight(int startRow, int rowSpan)
        {
            var height = 0.0;
            for (var i = startRow; i < startRow + rowSpan; i++)
            {
                height += GetRowActualHeight(i);
            }

            return height;
        }

        /// <summary>
        /// Получить границы ячейки в псевдопикселах по ее координате в таблице
        /// </summary>
        /// <param name="cell">Ячейка</param>
        /// <returns>Границы на карте</returns>
        public Rect GetCellBounds(StatsTableCellViewModel cell)
        {
            var x = 0.0;
            var y = 0.0;

            // The origin is the sum of the widths of all earlier columns and the heights of all
            // earlier rows. The size comes from the cell's own actual size, not from summed
            // tracks.
            for (var i = 0; i < cell.Column; i++)
            {
                x += GetColumnActualWidth(i);
            }

            for (var i = 0; i < cell.Row; i++)
            {
                y += GetRowActualHeight(i);
            }

            return new Rect(x, y, cell.ActualWidth, cell.ActualHeight);
        }

        /// <summary>
        /// Установить размеры таблицы по умолчанию
        /// </summary>
        public void SetDefaultActualSize()
        {
            // The table size drops to 0 and each cell resets itself to its own default.
            ActualHeight = 0;
            ActualWidth = 0;

            Cells.ForEach(c => c.SetDefaultActualSize());
        }

        /// <summary>
        /// Получить область, которую занимает столбец
        /// </summary>
        /// <param name="column">Номер столбца</param>
        /// <returns>Граница в псевдопикселах</returns>
        public Rect GetColumnBounds(int column)
        {
            var x = 0.0;

            for (var i = 0; i < column; i++)
            {
                x += GetColumnActualWidth(i);
            }

            // A column spans the full table height taken from ActualHeight.
            return new Rect(x, 0, GetColumnActualWidth(column), ActualHeight);
        }

        /// <summary>
        /// Получить область, который занимает строка
        /// </summary>
        /// <param name="row">Номер строки</param>
        /// <returns>Граница в псевдопикселах</returns>
        public Rect GetRowBounds(int row)
        {
            var y = 0.0;
            for (var i = 0; i < row; i++)
            {
                y += GetRowActualHeight(i);
            }

            return new Rect(0, y, ActualWidth, GetRowActualHeight(row));
        }

        /// <summary>
        /// Определить, что указанный столбец пересекается с областью
        /// </summary>
        /// <param name="col">Номер столбца</param>
        /// <param name="area">Область</param>
        /// <returns>Результат</returns>
        public bool IsColumnIntersectsWith(int col, Rect area)
        {
            return area.IntersectsWith(GetColumnBounds(col));
        }

        /// <summary>
        /// Определить, что указанная строка пересекается с областью
        /// </summary>
        /// <param name="row">Номер строки</param>
        /// <param name="area">Область</param>
        /// <returns>Результат</returns>
        public bool IsRowIntersectsWith(int row, Rect area)
        {
            return area.IntersectsWith(GetRowBounds(row));
        }

        /// <summary>
        /// Получить ячейки находящиеся в указанной области, на всю ширину/высоту
        /// </summary>
        /// <param name="area">Область</param>
        /// <returns>Ячейки</returns>
        public IEnumerable<StatsTableCellViewModel> GetCellsIntersectingWith(Rect area)
        {
            // The per-cell test is done by the two-argument overload.
            return Cells.Where(cell => GetCellsIntersectingWith(area, cell));
        }

        /// <summary>
        /// Установить рамки всем выделенным ячейкам
        /// </summary>
        /// <param name="borderOptions">Настройки рамки</param>
        /// <param name="template"></param>
        public void SetBorderToSelectedCells(BorderOptions borderOptions, Template<BorderOptions> template)
        {
            // All border changes form one undo step.
            using (new UndoTransaction(UndoRedoManager, "SetBorderToSelectedCells"))
            {
                foreach (var cell in SelectedCells)
                {
                    // Each cell's thickness depends on its place in the whole selection. When
                    // borderOptions is null, the template's value is used only for that
                    // calculation; the original borderOptions and the template are still passed to
                    // the cell.
                    cell.SetBorder(StatsTableBorderHelper.GetBorderThickness(cell, SelectedCells, borderOptions ?? template.Value), borderOptions, template);
                }
            }
        }

        /// <summary>
        /// Keeps SelectedCells in step with the cell's IsSelected flag; the Add/Remove helpers keep
        /// the collection free of duplicates.
        /// </summary>
        private void SelectCell(StatsTableCellViewModel cell)
        {
            if (!cell.IsSelected)
            {
                SelectedCells.RemoveIfExists(cell);
            }
            else
            {
                SelectedCells.AddIfNotContains(cell);
            }

            // если ничего не выбрано
            if (FocusedCell == null)
            {
                // With no focused cell, a new alignment dialog replaces the current one instead of
                // reusing a cell's dialog.
                CreateAlignmentDialog();
            }
        }

        private void FocusCell(StatsTableCellViewModel cell)
        {
            // Clearing the old cell's flag keeps a single focused cell. Focusing also adds the
            // cell to the selection and shows that cell's own alignment dialog.
            if (FocusedCell != null && FocusedCell.IsFocused)
            {
                FocusedCell.IsFocused = false;
            }

            FocusedCell = cell;
            SelectedCells.AddIfNotContains(cell);
            AlignmentDialog = cell.AlignmentDialog;
        }

        private void UnfocusCell(StatsTableCellViewModel cell)
        {
            // сбрасываем фокусную ячейку если она равна ячейке, которую только что убрали из выбранных
            if (ReferenceEquals(cell, FocusedCell))
            {
                FocusedCell = null;
            }
        }

        private void OnSelectedCellsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            // Runs on every change to SelectedCells.
            IsSelectionEmpty = SelectedCells.Count == 0;

            UpdateDisplayOptionsMarkerOnSelection();
        }

        #region IDropReceiver<PostflopDiagramDragInfo> ////////////////////////////////////////////////////////////////////////////////////

        /// <summary>Create the outline description when the target is dragged over.</summary>
        public bool OnDragOver(PostflopDiagramDragInfo dragInfo)
        {
            // Cells in the target range get the diagram preview, and cells previewed on the last
            // call but now outside the range are reset. hhd keeps the current preview set for the
            // next drag-over and for Receive to clear.
            var cellsToHighlight = GetCellsToInsertPostlopDiagram(dragInfo);
            var cells = GetCells(cellsToHighlight).ToList();
            cells.ForEach(c => { c.PreviewMode = PreviewMode.PostflopDiagram; });
            hhd.Where(c => !cells.Contains(c)).ForEach(c => { c.PreviewMode = null; });
            hhd = cells;

            return true;
        }

        public void Receive(PostflopDiagramDragInfo dragInfo)
        {
            using (var undotransaction = new UndoTransaction(UndoRedoManager, "ReceivePostlopDiagram"))
            {
                // Определяем какой диапазон ячеек в которые нужно вставить диаграмму
                var cellsToHighlight = GetCellsToInsertPostlopDiagram(dragInfo);

                // If the diagram is larger than the table, columns and rows are appended until it
                // fits; the range is clamped to 0 in that case.
                while (ColumnsCount < cellsToHighlight.Width)
                    AddColumn(ColumnsCount - 1);
                while (RowsCount < cellsToHighlight.Height)
                    AddRow(RowsCount - 1);

                // The covered cells are merged into one cell, which receives the diagram content.
                var cell = MergeCells(GetCells(cellsToHighlight).ToList());
                cell.SetContent(new PostflopDiagramCellContentViewModel(dragInfo.Diagram, cell, UndoRedoManager, true));
                // Clears the preview left by the last drag-over.
                hhd.ForEach(c => { c.PreviewMode = null; });
                // Stretch alignment and zero padding let the diagram fill the merged cell.
                cell.SetAlignment(HorizontalAlignment.Stretch, VerticalAlignment.Stretch);
                cell.SetPadding(default(Thickness));
            }
        }

        /// <summary>Determine cells which should be highlighted in predicted state.</summary>
        public IntRect GetCellsToInsertPostlopDiagram(PostflopDiagramDragInfo dragInfo)
        {
            // Shifts the drop position left or up just enough to keep the diagram inside the
            // table, never below 0. With 5 columns, a drop at column 4 and width 3, the start is 4
            // + min(0, 5 − 7) = 2, giving columns 2–4; with width 7 it would be −2, clamped to 0.
            var column = Math.Max(0, dragInfo.DropColumn + Math.Min(0, ColumnsCount - (dragInfo.DropColumn + dragInfo.Columns)));
            var row = Math.Max(0, dragInfo.DropRow + Math.Min(0, RowsCount - (dragInfo.DropRow + dragInfo.Rows)));
            return new IntRect(column, row, dragInfo.Columns, dragInfo.Rows);
        }

        #endregion

        /// <summary>
        /// Получить примерный размер таблицы по количеству столбцов и строк
        /// </summary>
        /// <param name="columns">Количество столбцов</param>
        /// <param name="rows">Количество строк</param>
        /// <returns>Размер в псевдопикселях</returns>
        public static Size GetEstimatedTableSize(int columns, int rows)
        {
            // Each column adds 25 plus the default left and right padding, and each row adds 19
            // plus the default top and bottom padding. For example, with horizontal padding 2 + 2,
            // 4 columns give 4 × 29 = 116.
            return new Size(
                columns * (25 + StatsTableCell.Default.Padding.Left + StatsTableCell.Default.Padding.Right),
                rows * (19 + StatsTableCell.Default.Padding.Top + StatsTableCell.Default.Padding.Bottom));
        }

        #region Private Methods

        private void CreateAlignmentDialog()
        {
            AlignmentDialog = new AlignmentDialogViewModel();
            // Changes made in this dialog reach OnAlignmentDialogChanged.
            AlignmentDialog.AlignmentChanged += OnAlignmentDialogChanged;
        }

        private void ResetDisplayOptionsMarkers(IEnumerable<StatsTableCellViewModel> cells)
        {
            cells.ForEach(c => c.IsDisplayOptionsMarkerShown = false);
        }

        private void UnselectColorAndSizeNamesCellsAndSelectShape(StatsTableCellViewModel cell)
        {
        }


        public static bool IsCellsMakeRectangle(IList<StatsTableCellViewModel> cells)
        {
            // An empty list or a single cell never counts as a rectangle.
            if (cells.Count <= 1) return false;

            // The bounding box includes each cell's span, so its far edge is Column + ColumnSpan −
            // 1.
            int minColumn = int.MaxValue, minRow = int.MaxValue, maxColumn = 0, maxRow = 0;
            foreach (var c in cells)
            {
                if (c.Column < minColumn)
                    minColumn = c.Column;
                if (c.Row < minRow)
                    minRow = c.Row;
                if (c.Column + c.ColumnSpan - 1 > maxColumn)
                    maxColumn = c.Column + c.ColumnSpan - 1;
                if (c.Row + c.RowSpan - 1 > maxRow)
                    maxRow = c.Row + c.RowSpan - 1;
            }

            if (maxColumn - minColumn < 0 || maxRow - minRow < 0)
                return false;

            // Every position in the box must be the origin of a listed cell, so a position covered
            // only by another cell's span fails. For example, a cell at column 0, row 0 spanning 2
            // columns plus a cell at column 0, row 1 gives a 2×2 box, and position (1, 0) has no
            // origin, so the result is false.
            for (var column = minColumn; column <= maxColumn; column++)
            for (var row = minRow; row <= maxRow; row++)
            {
                if (!cells.Any(c => c.Column == column && c.Row == row))
                    return false;
            }

            // Even a full rectangle is rejected if any cell has stat columns.
            return cells.All(c => c.StatColumns.Count == 0);
        }

        #endregion
    }
}
