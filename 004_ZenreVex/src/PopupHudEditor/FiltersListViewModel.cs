using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A list of chosen filters.
    /// </summary>
    public class FiltersListViewModel : ListViewModel<Filter, MultiEntityViewModel<Filter>>
    {
        /// <summary>
        /// Each chosen filter is wrapped in its own MultiEntityViewModel.
        /// </summary>
        public FiltersListViewModel(List<Filter> model) : base(model, null, x => new MultiEntityViewModel<Filter>(x))
        {
        }
    }
}
