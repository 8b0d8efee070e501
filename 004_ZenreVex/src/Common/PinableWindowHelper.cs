using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a popup window pinned: the user keeps it open, so whatever closes popups by
    /// themselves (mouse leaving, another popup opening) leaves it alone.
    /// </summary>
    public static class PinableWindowHelper
    {
        public static readonly DependencyProperty IsPinnedProperty =
            DependencyProperty.RegisterAttached("IsPinned", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));

        public static bool GetIsPinned(Window window)
        {
            return (bool)window.GetValue(IsPinnedProperty);
        }

        public static void SetIsPinned(Window window, bool value)
        {
            window.SetValue(IsPinnedProperty, value);
        }
    }
}
