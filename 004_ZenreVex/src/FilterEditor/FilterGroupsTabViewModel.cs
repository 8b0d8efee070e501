/*
 * Edits which filter groups the filter's postflop diagram uses, in one list for hold'em and one
 * for omaha. SetModel turns the stored group ids into entities. An id whose entity is not found is
 * dropped, so it is gone from the filter after the next GetModel. GetModel writes the lists back
 * as ids. The tab passes its undo manager to both lists and to the available groups, and raises
 * Selected when it becomes selected.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The hand groups the postflop diagram of the filter splits the hands into, for hold'em and
    /// for omaha, picked from the stored groups. Adding and removing a group is undoable.
    /// </summary>
    public class FilterGroupsTabViewModel : ViewModelBase<Filter>, ISelectable, IUndoRedoScope
    {
        private bool isSelected;

        public FilterGroupsTabViewModel(Filter model, UndoRedoManager undoRedoManager)
        {
            UndoRedoManager = undoRedoManager;
            Model = model;
            // UndoRedoManager must be set before this call, because SetModel passes it to the
            // lists and the available groups it builds.
            SetModel(model);
        }

        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event Action<FilterGroupsTabViewModel> Selected = tab => { };

        public UndoRedoManager UndoRedoManager { get; }

        public AvailableFilterGroupsViewModel AvailableGroups { get; private set; }

        public ListViewModel<FilterGroup, FilterGroupViewModel> HoldemGroups { get; private set; }

        public ListViewModel<FilterGroup, FilterGroupViewModel> OmahaGroups { get; private set; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // Selected fires only on a change from false to true. Setting true again does not
                // raise it, but PropertyChanged is raised on every set.
                bool changed = isSelected != value;
                isSelected = value;
                if (changed && value)
                    Selected(this);
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public override void SetModel(Filter model)
        {
            AvailableGroups = new AvailableFilterGroupsViewModel(UndoRedoManager);
            // Replaces the lists each time it runs, so earlier list view models are dropped. Ids
            // with no entity are filtered out here.
            HoldemGroups = new ListViewModel<FilterGroup, FilterGroupViewModel>(model.PostflopGroupsIdsHoldem.Select(x => x.GetEntity<FilterGroup>()).Where(x => x != null).ToList(), UndoRedoManager, null);
            OmahaGroups = new ListViewModel<FilterGroup, FilterGroupViewModel>(model.PostflopGroupsIdsOmaha.Select(x => x.GetEntity<FilterGroup>()).Where(x => x != null).ToList(), UndoRedoManager, null);
        }

        public override Filter GetModel(Filter model)
        {
            // Overwrites both id lists on the given model and returns that same instance, with
            // groups in list order.
            model.PostflopGroupsIdsHoldem = HoldemGroups.GetModel().Select(x => x.Id).ToList();
            model.PostflopGroupsIdsOmaha = OmahaGroups.GetModel().Select(x => x.Id).ToList();
            return model;
        }
    }

    /// <summary>
    /// Wraps a group for the lists. Name is read from the model on each access.
    /// </summary>
    public class FilterGroupViewModel : MultiEntityViewModel<FilterGroup>
    {
        public FilterGroupViewModel(FilterGroup model) : base(model)
        {
        }

        public string Name => Model.Name;
    }
}
