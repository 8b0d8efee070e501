using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Common
{
    /// <summary>
    /// Published with the item that became the selected one of a pool of open items.
    /// </summary>
    public class SelectedItemChangedInItemsPool<T> : CompositePresentationEvent<T>
    {
    }
}
