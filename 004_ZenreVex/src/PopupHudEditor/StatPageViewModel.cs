using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A stat page in the editor: the items placed on it (tables...), with its own undo history.
    /// </summary>
    public class StatPageViewModel : ViewModelBase<StatPage>, IUndoRedoScope
    {
        public StatPageViewModel(StatPage model, object parent)
        {
            // Each page has its own undo history, and every item's view model on the page shares
            // it.
            UndoRedoManager = new UndoRedoManager();
            Parent = parent;
            CreateTableInCenterCommand = new RelayCommand<CreateTableCommandParameter>(CreateTableInCenter);
            DeleleSelectedItemsCommand = new RelayCommand(DeleteSelectedItems);
            Model = model;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public ObservableCollection<StatPageItemViewModel> Items { get; private set; }

        public ICommand CreateTableInCenterCommand { get; }

        public ICommand DeleleSelectedItemsCommand { get; }

        /// <summary>
        /// Items is replaced rather than refilled, so the change is raised for the whole property.
        /// </summary>
        public override void SetModel(StatPage model)
        {
            Items = new ObservableCollection<StatPageItemViewModel>(model.StatPageItems.Select(x => StatPageItemViewModelFactory.GetViewModel(x, UndoRedoManager, this)));
            RaisePropertyChanged(nameof(Items));
        }

        public override StatPage GetModel(StatPage model)
        {
            model.StatPageItems = Items.Select(x => x.GetModel()).ToList();
            return model;
        }

        public IEnumerable<StatsTableViewModel> GetStatsTables()
        {
            return Items.Select(x => x.Content).OfType<StatsTableViewModel>();
        }

        public List<StatsTableCellViewModel> GetSelectedCells()
        {
            return GetStatsTables().SelectMany(x => x.SelectedCells).ToList();
        }

        /// <summary>
        /// Adds a table of empty cells of the given size, as one undo step.
        /// </summary>
        public void CreateTableInCenter(CreateTableCommandParameter parameter)
        {
            // Column and Row give the table's top-left corner. The size is estimated from the
            // column and row counts.
            var size = StatsTableViewModel.GetEstimatedTableSize(parameter.ColumnsCount, parameter.RowsCount);
            var item = new StatPageItem
            {
                Content = new StatsTable(parameter.ColumnsCount, parameter.RowsCount),
                Bounds = new Rect(parameter.Column, parameter.Row, size.Width, size.Height)
            };
            AddItem(StatPageItemViewModelFactory.GetViewModel(item, UndoRedoManager, this));
        }

        public void AddItem(StatPageItemViewModel item)
        {
            // The inverse step is pushed before the change. Since RemoveItem pushes AddItem back,
            // each undone step leaves one to reverse it.
            UndoRedoManager.Push(vm => vm.RemoveItem(item), this);
            Items.Add(item);
        }

        public void RemoveItem(StatPageItemViewModel item)
        {
            UndoRedoManager.Push(vm => vm.AddItem(item), this);
            Items.Remove(item);
            // The editor is told only after the item is gone. With no EditorViewModel above the
            // page, nobody is told.
            this.FindRootParent<EditorViewModel>()?.OnStatPageItemRemoved(item);
        }

        void DeleteSelectedItems()
        {
            using (new UndoTransaction(UndoRedoManager, "Delete items"))
            {
                // ToList copies the selection first, since RemoveItem changes Items while the loop
                // runs. The transaction makes all the removals one undo step.
                Items.Where(x => x.IsSelected).ToList().ForEach(RemoveItem);
            }
        }
    }
}
