using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The stored entities of a type (its repository's), those that pass the filter when one is
    /// given, as a list of view models.
    /// </summary>
    public class MultiEntityListViewModel<TModel, TViewModel> : ListViewModel<TModel, TViewModel>
        where TModel : MultiEntity where TViewModel : ViewModelBase<TModel>
    {
        public MultiEntityListViewModel(UndoRedoManager undoRedoManager, Func<TModel, bool> filter)
            : base(GetEntities(filter), undoRedoManager, null)
        {
        }

        private static List<TModel> GetEntities(Func<TModel, bool> filter)
        {
            var entities = Workflow.Get<Repository<TModel>>()?.ListObjects ?? new List<TModel>();
            return entities.Where(x => filter == null || filter(x)).ToList();
        }
    }
}
