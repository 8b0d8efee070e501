namespace Common
{
    /// <summary>
    /// Told by DoubleClickHelper when its element is double-clicked.
    /// </summary>
    public interface IDoubleClickObserver
    {
        void OnDoubleClick();
    }
}
