using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    /// <summary>
    /// A list of models edited as a list of view models. Adding and removing items is undoable
    /// when an UndoRedoManager is given. Without a factory an item view model is made by its
    /// constructor that takes the model.
    /// </summary>
    public class ListViewModel<TModel, TViewModel> : ViewModelBase<List<TModel>> where TViewModel : ViewModelBase<TModel>
    {
        private readonly Func<TModel, TViewModel> createViewModel;

        public ListViewModel(List<TModel> model, UndoRedoManager undoRedoManager, Func<TModel, TViewModel> createViewModel)
        {
            UndoRedoManager = undoRedoManager;
            this.createViewModel = createViewModel ?? (x => (TViewModel)Activator.CreateInstance(typeof(TViewModel), x));
            Model = model;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public ObservableCollection<TViewModel> Items { get; } = new ObservableCollection<TViewModel>();

        public override void SetModel(List<TModel> model)
        {
            Items.Clear();
            foreach (var item in model ?? new List<TModel>())
                Items.Add(CreateItem(item));
        }

        /// <summary>
        /// A new list with each item's model.
        /// </summary>
        public override List<TModel> GetModel(List<TModel> model)
        {
            return Items.Select(x => x.GetModel()).ToList();
        }

        public TViewModel Add(TModel model)
        {
            var item = CreateItem(model);
            Insert(Items.Count, item);
            return item;
        }

        public void Insert(int index, TViewModel item)
        {
            Items.Insert(index, item);
            UndoRedoManager?.Push<ListViewModel<TModel, TViewModel>>(x => x.Remove(item), this);
        }

        public void Remove(TViewModel item)
        {
            int index = Items.IndexOf(item);
            if (index < 0)
                return;
            Items.RemoveAt(index);
            UndoRedoManager?.Push<ListViewModel<TModel, TViewModel>>(x => x.Insert(index, item), this);
        }

        private TViewModel CreateItem(TModel model)
        {
            var item = createViewModel(model);
            item.Parent = this;
            return item;
        }
    }
}
