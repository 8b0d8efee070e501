namespace ZenreVex.Common
{
    /// <summary>
    /// A part of an editor that keeps which of its items is selected; an item asks it to select
    /// the item.
    /// </summary>
    public interface ISelectionScope
    {
        void OnSelectionInitiated(SelectionInitiatedArgs args);
    }

    public class SelectionInitiatedArgs
    {
        public SelectionInitiatedArgs(object source)
        {
            Source = source;
        }

        /// <summary>
        /// The item to select.
        /// </summary>
        public object Source { get; }
    }
}
