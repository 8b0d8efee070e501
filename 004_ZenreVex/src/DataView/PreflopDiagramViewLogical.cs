using System.Windows;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The handlers that close a diagram's hand popups once the mouse has left them.
    /// </summary>
    public class PreflopDiagramViewLogical
    {
        /// <summary>
        /// The popup of a restricted diagram's label closes unless the mouse is back on the label.
        /// </summary>
        public static void OnPopupWindowMouseLeaveRestricted(object sender, MouseEventArgs e)
        {
            var popup = (PopupWindow)sender;
            if (PopupTreeHelper.GetParentElement(popup) is IInputElement label && label.IsMouseOver)
                return;

            PopupTreeHelper.ClosePopup(popup);
        }

        /// <summary>
        /// The popup of a diagram's segment closes unless the mouse is back on that segment.
        /// </summary>
        public static void OnPopupWidnowMouseLeave(object sender, MouseEventArgs e)
        {
            var popup = (PopupWindow)sender;
            var parent = PopupTreeHelper.GetParentElement(popup);
            if (Equals(DrawnElementMouseEvents.GetDrawnElementUnderMouse(parent), PopupTreeHelper.GetParentDrawnElement(popup)))
                return;

            PopupTreeHelper.ClosePopup(popup);
        }
    }
}
