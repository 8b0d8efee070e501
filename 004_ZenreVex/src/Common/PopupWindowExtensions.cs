using System;
using System.Windows;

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
    }
}
