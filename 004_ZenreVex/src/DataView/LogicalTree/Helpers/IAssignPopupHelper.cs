using System.Windows;

namespace ZenreVex.DataView.LogicalTree.Helpers
{
    /// <summary>
    /// Attaches a cell's popups to the element that shows the cell.
    /// </summary>
    public interface IAssignPopupHelper
    {
        void AssignPopup(FrameworkElement element);
    }
}
