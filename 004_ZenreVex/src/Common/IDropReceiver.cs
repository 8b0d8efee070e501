namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item that accepts a dragged object of type T.
    /// </summary>
    public interface IDropReceiver<T>
    {
        /// <summary>
        /// Whether the item would take the object if it were dropped now.
        /// </summary>
        bool OnDragOver(T data);

        void Receive(T data);
    }
}
