using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The tooltip of a cell's display-conditions marker, over the cell's conditions.
    /// </summary>
    public class DisplayOptionsDescriptionView : UserControl
    {
        public DisplayOptionsDescriptionView(DisplayOptionsViewModel displayOptions)
        {
            DataContext = displayOptions;
        }
    }
}
