/*
 * Reuses the generic multi-entity list base to present filter groups as FilterGroupViewModel
 * items, handing it the undo/redo manager and null for its second argument.
 */
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.FilterEditor
{
    public class AvailableFilterGroupsViewModel : Common.MultiEntityListViewModel<Model.FilterGroup, FilterGroupViewModel>
    {
        #region Constructors

        /// <param name="undoRedoManager">The undo redo manager.</param>
        public AvailableFilterGroupsViewModel(UndoRedoManager undoRedoManager) : base(undoRedoManager, null)
        {
        }

        #endregion
    }
}
