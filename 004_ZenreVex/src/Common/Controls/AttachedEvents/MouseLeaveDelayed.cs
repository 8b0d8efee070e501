using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    /// <summary>
    /// Raises MouseLeaveDelayed on an element once the mouse has left it and stayed out for
    /// 300 ms, so a short slip outside (e.g. across a popup's edge) closes nothing.
    /// </summary>
    public static class MouseLeaveDelayed
    {
        public static readonly RoutedEvent MouseLeaveDelayedEvent =
            EventManager.RegisterRoutedEvent("MouseLeaveDelayed", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(MouseLeaveDelayed));

        private const int DelayMs = 300;

        private static readonly DependencyProperty TimerProperty = DelayTimer.Register(typeof(MouseLeaveDelayed));

        /// <summary>
        /// The first handler starts watching the element's mouse leave and enter.
        /// </summary>
        public static void AddMouseLeaveDelayedHandler(UIElement element, RoutedEventHandler handler)
        {
            element.AddHandler(MouseLeaveDelayedEvent, handler);
            element.MouseLeave -= OnMouseLeave;
            element.MouseLeave += OnMouseLeave;
            element.MouseEnter -= OnMouseEnter;
            element.MouseEnter += OnMouseEnter;
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            DelayTimer.Start(element, TimerProperty, DelayMs, () =>
            {
                if (!element.IsMouseOver)
                    element.RaiseEvent(new RoutedEventArgs(MouseLeaveDelayedEvent, element));
            });
        }

        private static void OnMouseEnter(object sender, MouseEventArgs e)
        {
            DelayTimer.Stop((UIElement)sender, TimerProperty);
        }
    }
}
