using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The panel of a stat page: its items lie over one another, each placed by its own margin.
    /// </summary>
    public class StatsPagePanel : Grid
    {
    }
}
