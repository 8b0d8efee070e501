/*
 * Arms a per-element DelayTimer on MouseEnter and stops it on MouseLeave; only a tick that
 * outlasts the wait raises the bubbling MouseHover event. Elements are handled as IInputElement,
 * so content elements such as a Run work as well as UIElements. DrawnElementMouseEvents reads
 * DelayMs from here for its own wait.
 */
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    /// <summary>
    /// Raises MouseHover on an element (a control or a run of text) once the mouse has rested on
    /// it for DelayMs; leaving it before then raises nothing.
    /// </summary>
    public static class MouseHovering
    {
        public static readonly RoutedEvent MouseHoverEvent =
            EventManager.RegisterRoutedEvent("MouseHover", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MouseHovering));

        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(MouseHovering), new PropertyMetadata(false, OnEnableChanged));

        /// <summary>
        /// Default 300 ms; it is read again at each enter, so a change takes effect from the next
        /// hover.
        /// </summary>
        public static readonly DependencyProperty DelayMsProperty =
            DependencyProperty.RegisterAttached("DelayMs", typeof(int), typeof(MouseHovering), new PropertyMetadata(300));

        private static readonly DependencyProperty TimerProperty = DelayTimer.Register(typeof(MouseHovering));

        public static void SetEnable(DependencyObject element, bool value)
        {
            element.SetValue(EnableProperty, value);
        }

        public static void SetDelayMs(DependencyObject element, int value)
        {
            element.SetValue(DelayMsProperty, value);
        }

        public static int GetDelayMs(DependencyObject element)
        {
            return (int)element.GetValue(DelayMsProperty);
        }

        /// <summary>
        /// The element must be an IInputElement (a UIElement or ContentElement); otherwise the cast
        /// throws.
        /// </summary>
        public static void AddMouseHoverHandler(DependencyObject element, RoutedEventHandler handler)
        {
            ((IInputElement)element).AddHandler(MouseHoverEvent, handler);
        }

        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (IInputElement)d;
            // Removing before adding keeps one subscription per element when Enable is set to true
            // again.
            element.MouseEnter -= OnMouseEnter;
            element.MouseLeave -= OnMouseLeave;
            if ((bool)e.NewValue)
            {
                element.MouseEnter += OnMouseEnter;
                element.MouseLeave += OnMouseLeave;
            }
        }

        private static void OnMouseEnter(object sender, MouseEventArgs e)
        {
            var element = (DependencyObject)sender;
            // Starting again replaces any wait still pending, so re-entering restarts the full
            // delay.
            DelayTimer.Start(element, TimerProperty, GetDelayMs(element),
                () => ((IInputElement)element).RaiseEvent(new RoutedEventArgs(MouseHoverEvent, element)));
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            DelayTimer.Stop((DependencyObject)sender, TimerProperty);
        }
    }
}
