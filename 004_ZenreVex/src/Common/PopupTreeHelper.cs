using System;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common.Controls.AttachedEvents;

namespace ZenreVex.Common
{
    /// <summary>
    /// Links popups into a tree: an element (or a window) knows the popup it opened, the popup
    /// knows its parent element. Closing a popup closes the popups below it; pinned popups stay.
    /// </summary>
    public static class PopupTreeHelper
    {
        public static readonly DependencyProperty ChildPopupWindowProperty =
            DependencyProperty.RegisterAttached("ChildPopupWindow", typeof(PopupWindow), typeof(PopupTreeHelper));

        public static readonly DependencyProperty ParentElementProperty =
            DependencyProperty.RegisterAttached("ParentElement", typeof(DependencyObject), typeof(PopupTreeHelper));

        public static readonly DependencyProperty ParentDrawnElementProperty =
            DependencyProperty.RegisterAttached("ParentDrawnElement", typeof(object), typeof(PopupTreeHelper));

        /// <summary>
        /// Shared by an element and the popup it opened last.
        /// </summary>
        public static readonly DependencyProperty GuidProperty =
            DependencyProperty.RegisterAttached("Guid", typeof(Guid), typeof(PopupTreeHelper));

        private static readonly DependencyProperty TimerProperty = DelayTimer.Register(typeof(PopupTreeHelper));

        public static void SetChildPopupWindow(DependencyObject element, PopupWindow popup)
        {
            element.SetValue(ChildPopupWindowProperty, popup);
        }

        public static PopupWindow GetChildPopupWindow(DependencyObject element)
        {
            return (PopupWindow)element.GetValue(ChildPopupWindowProperty);
        }

        /// <summary>
        /// Also places the popup beside the mouse, where it opens from its parent.
        /// </summary>
        public static void SetParentElement(PopupWindow popup, DependencyObject element)
        {
            popup.SetValue(ParentElementProperty, element);

            var mouse = MousePositionProvider.GetMousePositionOnScreen();
            popup.WindowStartupLocation = WindowStartupLocation.Manual;
            popup.Left = mouse.X + 10;
            popup.Top = mouse.Y + 10;
        }

        public static DependencyObject GetParentElement(PopupWindow popup)
        {
            return (DependencyObject)popup.GetValue(ParentElementProperty);
        }

        public static void SetParentDrawnElement(PopupWindow popup, object drawnElement)
        {
            popup.SetValue(ParentDrawnElementProperty, drawnElement);
        }

        public static object GetParentDrawnElement(PopupWindow popup)
        {
            return popup.GetValue(ParentDrawnElementProperty);
        }

        public static void SetGuid(DependencyObject element, PopupWindow popup)
        {
            var guid = Guid.NewGuid();
            element.SetValue(GuidProperty, guid);
            popup.SetValue(GuidProperty, guid);
        }

        /// <summary>
        /// Closes the popup and those below it, unless pinned.
        /// </summary>
        public static void ClosePopup(PopupWindow popup)
        {
            if (popup == null || PinableWindowHelper.GetIsPinned(popup))
                return;

            ClosePopup(GetChildPopupWindow(popup));
            popup.Close();
        }

        /// <summary>
        /// Closes the popups opened from the element's window and from the element.
        /// </summary>
        public static void CloseAllChildPopupsOfParentWindow(DependencyObject element)
        {
            var window = element.FindParentWindow();
            if (window != null)
                ClosePopup(GetChildPopupWindow(window));

            ClosePopup(GetChildPopupWindow(element));
        }

        /// <summary>
        /// The popup the element opened closes once the mouse, after a moment to reach it, is
        /// neither on the popup nor back on the element.
        /// </summary>
        public static void OnMousLeaveRootElement(object sender, MouseEventArgs e)
        {
            var element = (DependencyObject)sender;
            var popup = GetChildPopupWindow(element);
            if (popup == null || !Equals(popup.GetValue(GuidProperty), element.GetValue(GuidProperty)))
                return;

            DelayTimer.Start(element, TimerProperty, 300, () =>
            {
                if (!popup.IsMouseOver && !((IInputElement)element).IsMouseOver)
                    ClosePopup(popup);
            });
        }
    }
}
