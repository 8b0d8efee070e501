using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The table's own state: its size, its cells, the selected and the focused cell; the other
    /// parts edit them.
    /// </summary>
    public partial class StatsTableViewModel
    {
        /// <summary>
        /// The cells that the last drag-over of a diagram highlighted.
        /// </summary>
        List<StatsTableCellViewModel> hhd = new List<StatsTableCellViewModel>();

        int columnsCount;
        int rowsCount;
        double actualWidth;
        double actualHeight;
        bool isSelectionEmpty = true;
        StatsTableCellViewModel focusedCell;
        AlignmentDialogViewModel alignmentDialog;

        /// <summary>
        /// The manager and the mode are set before the model is read, since every cell takes them.
        /// </summary>
        public StatsTableViewModel(StatsTable model, UndoRedoManager undoRedoManager, bool isReadMode, object parent)
        {
            UndoRedoManager = undoRedoManager;
            IsReadMode = isReadMode;
            Parent = parent;
            SelectedCells = new ObservableCollection<StatsTableCellViewModel>();
            SelectedCells.CollectionChanged += OnSelectedCellsChanged;
            Model = model;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        /// <summary>
        /// A table shown for reading only: rows and columns are not added or deleted.
        /// </summary>
        public bool IsReadMode { get; }

        public ObservableCollection<StatsTableCellViewModel> Cells { get; private set; }

        public ObservableCollection<StatsTableCellViewModel> SelectedCells { get; }

        public int ColumnsCount
        {
            get { return columnsCount; }
            private set { columnsCount = value; RaisePropertyChanged(nameof(ColumnsCount)); }
        }

        public int RowsCount
        {
            get { return rowsCount; }
            private set { rowsCount = value; RaisePropertyChanged(nameof(RowsCount)); }
        }

        public StatsTableCellViewModel FocusedCell
        {
            get { return focusedCell; }
            private set { focusedCell = value; RaisePropertyChanged(nameof(FocusedCell)); }
        }

        public bool IsSelectionEmpty
        {
            get { return isSelectionEmpty; }
            private set { isSelectionEmpty = value; RaisePropertyChanged(nameof(IsSelectionEmpty)); }
        }

        /// <summary>
        /// The alignment of the selected cells: the focused cell's dialog, or one of the table's
        /// own that applies to the whole selection.
        /// </summary>
        public AlignmentDialogViewModel AlignmentDialog
        {
            get { return alignmentDialog; }
            set { alignmentDialog = value; RaisePropertyChanged(nameof(AlignmentDialog)); }
        }

        public double ActualWidth
        {
            get { return actualWidth; }
            set { actualWidth = value; RaisePropertyChanged(nameof(ActualWidth)); }
        }

        public double ActualHeight
        {
            get { return actualHeight; }
            set { actualHeight = value; RaisePropertyChanged(nameof(ActualHeight)); }
        }

        public override void SetModel(StatsTable model)
        {
            Cells?.ToList().ForEach(DetachCell);
            SelectedCells.Clear();
            FocusedCell = null;

            ColumnsCount = model.ColumnCount;
            RowsCount = model.RowCount;
            Cells = new ObservableCollection<StatsTableCellViewModel>();
            foreach (var cell in model.Cells)
                AddCell(new StatsTableCellViewModel(this, cell, UndoRedoManager, IsReadMode), false);
            RaisePropertyChanged(nameof(Cells));
        }

        public override StatsTable GetModel(StatsTable model)
        {
            model.ColumnCount = ColumnsCount;
            model.RowCount = RowsCount;
            model.Cells = Cells.Select(x => x.GetModel()).ToList();
            return model;
        }

        public void SetColumnsCount(int count)
        {
            var countBuf = ColumnsCount;
            UndoRedoManager.Push(vm => vm.SetColumnsCount(countBuf), this);
            ColumnsCount = count;
        }

        public void SetRowsCount(int count)
        {
            var countBuf = RowsCount;
            UndoRedoManager.Push(vm => vm.SetRowsCount(countBuf), this);
            RowsCount = count;
        }

        /// <summary>
        /// The cell that starts at the position; null for a position inside a merged cell.
        /// </summary>
        public StatsTableCellViewModel GetCell(int column, int row)
        {
            return Cells.FirstOrDefault(x => x.Column == column && x.Row == row);
        }

        /// <summary>
        /// The cells that cover some of the block.
        /// </summary>
        public IEnumerable<StatsTableCellViewModel> GetCells(IntRect rect)
        {
            return Cells.Where(x => x.Intersects(rect.Column, rect.Row, rect.Width, rect.Height));
        }

        public List<StatsTableCellViewModel> GetWideCells()
        {
            return Cells.Where(x => x.IsWide()).ToList();
        }

        /// <summary>
        /// True when every cell starting in the block (both corners inclusive) is empty.
        /// </summary>
        public bool IsCellsDefault(int minColumn, int minRow, int maxColumn, int maxRow)
        {
            return Cells.Where(x => x.IsInRectangle(minColumn, minRow, maxColumn, maxRow)).All(x => x.IsEmpty());
        }

        /// <summary>
        /// Adds a cell and follows its focus and selection; with undoable, undo removes it again.
        /// </summary>
        public void AddCell(StatsTableCellViewModel cell, bool undoable)
        {
            if (undoable)
                UndoRedoManager.Push(vm => vm.RemoveCell(cell), this);

            cell.ParentTable = this;
            cell.Parent = this;
            cell.GotFocus += FocusCell;
            cell.LostFocus += UnfocusCell;
            cell.Selected += SelectCell;
            cell.Unselected += SelectCell;
            Cells.Add(cell);
        }

        /// <summary>
        /// Removes a cell (null is passed over) as an undo step.
        /// </summary>
        public void RemoveCell(StatsTableCellViewModel cell)
        {
            if (cell == null || !Cells.Contains(cell))
                return;

            UndoRedoManager.Push(vm => vm.AddCell(cell, true), this);
            DetachCell(cell);
            Cells.Remove(cell);
        }

        /// <summary>
        /// Puts the cell in place of the cells it covers.
        /// </summary>
        public void ReplaceCell(StatsTableCellViewModel cell)
        {
            Cells.Where(x => x.Intersects(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan)).ToList().ForEach(RemoveCell);
            AddCell(cell, true);
        }

        /// <summary>
        /// The top left cell grows over the block the cells cover and the others go.
        /// </summary>
        public StatsTableCellViewModel MergeCells(List<StatsTableCellViewModel> cells)
        {
            var first = cells.OrderBy(x => x.Row).ThenBy(x => x.Column).First();
            var maxColumn = cells.Max(x => x.Column + x.ColumnSpan);
            var maxRow = cells.Max(x => x.Row + x.RowSpan);

            cells.Where(x => x != first).ToList().ForEach(RemoveCell);
            first.SetColumnSpan(maxColumn - first.Column);
            first.SetRownSpan(maxRow - first.Row);
            return first;
        }

        public List<int> GetSelectedFilterIds()
        {
            return SelectedCells.Select(x => x.GetFilterId()).Where(x => x != 0).ToList();
        }

        /// <summary>
        /// The rightmost cell of the top row of the cells.
        /// </summary>
        public StatsTableCellViewModel GetTopRightCell(IEnumerable<StatsTableCellViewModel> cells)
        {
            return cells.OrderBy(x => x.Row).ThenByDescending(x => x.Column).FirstOrDefault();
        }

        public bool GetCellsIntersectingWith(Rect area, StatsTableCellViewModel cell)
        {
            return area.IntersectsWith(GetCellBounds(cell));
        }

        public void UnhighlightAllCells()
        {
            Cells.ForEach(x => x.IsHighLighted = false);
        }

        /// <summary>
        /// The whole table cloned with the dialog's conditions, as a new table.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            var cells = Cells.Select(x => x.ToModel()).ToList();
            return new StatsTableViewModel(massCloneHelper.CloneCells(cells, dialogResult), UndoRedoManager, IsReadMode, parent);
        }

        /// <summary>
        /// Ctrl+C and Ctrl+X copy the selected cells, Ctrl+V pastes at the focused cell, Delete
        /// clears the selected cells.
        /// </summary>
        public bool OnKeyPressed(KeyEventArgs e)
        {
            if (IsReadMode)
                return false;

            var ctrl = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
            if (ctrl && (e.Key == Key.C || e.Key == Key.X))
            {
                CopyCells(SelectedCells.ToList(), e.Key == Key.X);
                if (e.Key == Key.X)
                    ClearCells(SelectedCells.ToList());
                return true;
            }

            if (ctrl && e.Key == Key.V && FocusedCell != null)
            {
                var data = Buffer.GetData<CopyStatsTableCellsData>();
                if (data == null)
                    return false;
                PasteCells(data.Cells);
                return true;
            }

            if (e.Key == Key.Delete && !IsSelectionEmpty)
            {
                ClearCells(SelectedCells.ToList());
                return true;
            }

            return false;
        }

        void DetachCell(StatsTableCellViewModel cell)
        {
            cell.GotFocus -= FocusCell;
            cell.LostFocus -= UnfocusCell;
            cell.Selected -= SelectCell;
            cell.Unselected -= SelectCell;
            SelectedCells.Remove(cell);
            UnfocusCell(cell);
        }

        /// <summary>
        /// The table's own dialog aligns every selected cell, as one undo step.
        /// </summary>
        void OnAlignmentDialogChanged(AlignmentDialogViewModel sender, AlignmentDialogChangedEventArgs e)
        {
            using (new UndoTransaction(UndoRedoManager, "Align cells"))
            {
                foreach (var cell in SelectedCells)
                    cell.SetAlignment(e.HorizontalAlignment, e.VerticalAlignment);
            }
        }
    }
}
