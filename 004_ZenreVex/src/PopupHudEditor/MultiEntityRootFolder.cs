using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The tree of the stored entities (filters) that the editor drags into cells; each is dragged
    /// from its view model.
    /// </summary>
    public class MultiEntityRootFolder<T> : ObservableObject where T : MultiEntity
    {
        public MultiEntityRootFolder(IEnumerable<T> entities)
        {
            Entities = entities.Select(x => new MultiEntityViewModel<T>(x)).ToList();
        }

        public List<MultiEntityViewModel<T>> Entities { get; }
    }
}
