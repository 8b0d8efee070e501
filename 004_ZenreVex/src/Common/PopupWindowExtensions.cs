using System;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public static class PopupWindowExtensions
    {
        /// <summary>
        /// A right click closes the window; onClosed, if given, runs after.
        /// </summary>
        public static T ToCloseOnRightClick<T>(this T window, bool value, Action onClosed) where T : Window
        {
            if (!value)
                return window;

            window.MouseRightButtonUp += (sender, e) =>
            {
                window.Close();
                onClosed?.Invoke();
            };
            return window;
        }

        /// <summary>
        /// A left click (not the end of a drag) closes the window; onClosed, if given, runs after.
        /// Subscribed once loaded, after MovingHelper, which marks the end of a drag handled.
        /// </summary>
        public static T ToCloseOnLeftClick<T>(this T window, bool value, Action onClosed) where T : Window
        {
            if (!value)
                return window;

            window.Loaded += (s, args) => window.MouseLeftButtonUp += (sender, e) =>
            {
                window.Close();
                onClosed?.Invoke();
            };
            return window;
        }

        /// <summary>
        /// A right click pins the window, or unpins it.
        /// </summary>
        public static T ToPinOnRightClick<T>(this T window) where T : Window
        {
            window.MouseRightButtonUp += (sender, e) => PinableWindowHelper.SetIsPinned(window, !PinableWindowHelper.GetIsPinned(window));
            return window;
        }

        /// <summary>
        /// Moving the window by the mouse pins it.
        /// </summary>
        public static T ToPinOnMoved<T>(this T window, bool value) where T : Window
        {
            if (value)
                MovingHelper.AddMovedHandler(window, (sender, e) => PinableWindowHelper.SetIsPinned(window, true));
            return window;
        }

        /// <summary>
        /// Once shown, the window is no taller than the screen's working area and is moved up
        /// to end within it.
        /// </summary>
        public static T ReduceHeightToFitWorkingArea<T>(this T window) where T : Window
        {
            var area = SystemParameters.WorkArea;
            window.MaxHeight = area.Height;
            window.Loaded += (sender, e) =>
            {
                if (window.Top + window.ActualHeight > area.Bottom)
                    window.Top = Math.Max(area.Top, area.Bottom - window.ActualHeight);
            };
            return window;
        }
    }
}
