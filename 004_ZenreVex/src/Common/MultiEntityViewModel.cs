using System.Collections.Generic;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Shows a stored entity (a filter, a report) by reference: the model is the entity itself,
    /// which is what a drag from it carries.
    /// </summary>
    public class MultiEntityViewModel<T> : ViewModelBase<T>, IMultipleDragSource where T : MultiEntity
    {
        protected MultiEntityViewModel()
        {
        }

        public MultiEntityViewModel(T model) : base(model)
        {
        }

        public int Id => Model?.Id ?? 0;

        public override void SetModel(T model)
        {
            Model = model;
        }

        public override T GetModel(T model)
        {
            return model;
        }

        public List<object> GetDragDatas()
        {
            return new List<object> { Model };
        }
    }

    /// <summary>
    /// A choice of one entity of type T, or of none when IsNullable.
    /// </summary>
    public class SelectableMultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity
    {
        private T selectedEntity;

        public SelectableMultiEntityViewModel(T model, bool isNullable)
        {
            IsNullable = isNullable;
            Model = model;
            SetModel(model);
        }

        public bool IsNullable { get; }

        public T SelectedEntity
        {
            get => selectedEntity;
            set
            {
                if (value == null && !IsNullable)
                    return;
                selectedEntity = value;
                RaisePropertyChanged(nameof(SelectedEntity));
            }
        }

        /// <summary>
        /// The id of the chosen entity, 0 for none.
        /// </summary>
        public int GetId()
        {
            return SelectedEntity?.Id ?? 0;
        }

        public override void SetModel(T model)
        {
            SelectedEntity = model;
        }

        public override T GetModel(T model)
        {
            return SelectedEntity;
        }
    }
}
