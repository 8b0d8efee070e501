using System;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common.Controls.CustomControls
{
    /// <summary>
    /// A field holding one entity that the user picks or clears, e.g. the custom stat of a range
    /// report.
    /// </summary>
    public class EntityDialogViewModel<T> : ObservableObject where T : class
    {
        private T entity;
        private string entityName;

        public EntityDialogViewModel(T entity)
        {
            this.entity = entity;
        }

        /// <summary>
        /// Raised with the new entity (null when cleared) each time it is set.
        /// </summary>
        public event Action<T> SelectedEntityChanged;

        public T Entity
        {
            get { return entity; }
            set
            {
                entity = value;
                RaisePropertyChanged("Entity");
                SelectedEntityChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// What the entity is called in the dialog, e.g. "Stat".
        /// </summary>
        public string EntityName
        {
            get { return entityName; }
            set
            {
                entityName = value;
                RaisePropertyChanged("EntityName");
            }
        }
    }

    public class CustomFilterDialogViewModel : EntityDialogViewModel<Filter>
    {
        public CustomFilterDialogViewModel(Filter filter) : base(filter)
        {
        }
    }

    public class CustomPopupDialogViewModel : EntityDialogViewModel<Popup>
    {
        public CustomPopupDialogViewModel(Popup popup) : base(popup)
        {
        }
    }
}
