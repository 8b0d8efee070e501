using System.Collections.Generic;
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The tree of the stored entities (filters) that the editor drags into cells.
    /// </summary>
    public class MultiEntityRootFolder<T> : ObservableObject where T : MultiEntity
    {
        public MultiEntityRootFolder(IEnumerable<T> entities)
        {
            Entities = new List<T>(entities);
        }

        public List<T> Entities { get; }
    }
}
