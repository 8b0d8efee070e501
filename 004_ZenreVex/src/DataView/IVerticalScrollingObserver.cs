namespace ZenreVex.DataView
{
    /// <summary>
    /// Told when a list is scrolled down, so that it can load more items near the end.
    /// </summary>
    public interface IVerticalScrollingObserver
    {
        void OnVerticalScroll(double extentHeight, double verticalOffset, double viewportHeight);
    }
}
