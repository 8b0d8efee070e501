using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The grid that holds a stats table's cell views in the editor; a cell redraws it when its
    /// span changes.
    /// </summary>
    public class StatsTableGrid : Grid
    {
    }
}
