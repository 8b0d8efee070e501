namespace ZenreVex.Common
{
    /// <summary>
    /// A view model that its view tells its rendered size.
    /// </summary>
    public interface IActualSizeObserver
    {
        double ActualWidth { get; set; }

        double ActualHeight { get; set; }
    }
}
