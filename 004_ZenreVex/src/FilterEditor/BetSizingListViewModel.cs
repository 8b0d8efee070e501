using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The bet-sizing conditions of a filter; an option view model is filled by SetModel only.
    /// </summary>
    public class BetSizingListViewModel : ListViewModel<BetSizingOption, BetSizingOptionViewModel>
    {
        public BetSizingListViewModel(List<BetSizingOption> model, UndoRedoManager undoRedoManager)
            : base(model, undoRedoManager, x =>
            {
                var option = new BetSizingOptionViewModel { Model = x };
                option.SetModel(x);
                return option;
            })
        {
        }
    }
}
