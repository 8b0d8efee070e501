namespace ZenreVex.DataView
{
    /// <summary>
    /// The one instance that the HUD and the stat pages share (registered by DataViewModule).
    /// </summary>
    public class PreflopChartsDetectionManager
    {
    }
}
