/*
 * Tracks, per element, which drawn part is under the mouse and raises a bubbling event once the
 * pointer has stayed on one part for the delay. Enabling the element hooks MouseMove and
 * MouseLeave. Each move asks the element, as IDrawnElementsHost, for the part under the pointer,
 * records that part and restarts a per-element DelayTimer whose tick raises the event. Leaving the
 * element clears the record and stops the timer.
 */
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    /// <summary>
    /// Raises MouseHoverDrawnElement on an element that draws parts of its own
    /// (IDrawnElementsHost) once the mouse has rested on one part for MouseHovering's DelayMs.
    /// Moving onto another part starts the wait again.
    /// </summary>
    public static class DrawnElementMouseEvents
    {
        /// <summary>
        /// Bubbles, so a container can handle hovers from the drawing elements inside it.
        /// </summary>
        public static readonly RoutedEvent MouseHoverDrawnElementEvent =
            EventManager.RegisterRoutedEvent("MouseHoverDrawnElement", RoutingStrategy.Bubble, typeof(DrawnElementEventHandler), typeof(DrawnElementMouseEvents));

        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(DrawnElementMouseEvents), new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// The part the mouse is on; null when it is on none or off the element.
        /// </summary>
        public static readonly DependencyProperty DrawnElementUnderMouseProperty =
            DependencyProperty.RegisterAttached("DrawnElementUnderMouse", typeof(object), typeof(DrawnElementMouseEvents));

        /// <summary>
        /// Its own timer slot, separate from MouseHovering's, so both can run on one element.
        /// </summary>
        private static readonly DependencyProperty TimerProperty = DelayTimer.Register(typeof(DrawnElementMouseEvents));

        public static void SetEnabled(UIElement element, bool value)
        {
            element.SetValue(EnabledProperty, value);
        }

        public static object GetDrawnElementUnderMouse(DependencyObject element)
        {
            return element.GetValue(DrawnElementUnderMouseProperty);
        }

        public static void AddMouseHoverDrawnElementHandler(UIElement element, DrawnElementEventHandler handler)
        {
            element.AddHandler(MouseHoverDrawnElementEvent, handler);
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Removing first keeps one subscription however often Enabled is set to true.
            var element = (UIElement)d;
            element.MouseMove -= OnMouseMove;
            element.MouseLeave -= OnMouseLeave;
            if ((bool)e.NewValue)
            {
                element.MouseMove += OnMouseMove;
                element.MouseLeave += OnMouseLeave;
            }
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var drawnElement = (element as IDrawnElementsHost)?.GetDrawnElementAt(e.GetPosition(element));
            // Moving within the same part leaves the pending wait running; any change, including
            // to null, goes on below.
            if (Equals(drawnElement, GetDrawnElementUnderMouse(element)))
                return;

            element.SetValue(DrawnElementUnderMouseProperty, drawnElement);
            DelayTimer.Stop(element, TimerProperty);
            // The delay is MouseHovering's DelayMs on this element, 300 ms unless set. Any change
            // of part stops the timer, so when the timer fires the captured part is still the one
            // under the mouse.
            if (drawnElement != null)
                DelayTimer.Start(element, TimerProperty, MouseHovering.GetDelayMs(element),
                    () => element.RaiseEvent(new DrawnElementEventArgs(MouseHoverDrawnElementEvent, element, drawnElement)));
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            // Cleared so that coming back onto the same part counts as a change and starts the
            // wait again.
            element.ClearValue(DrawnElementUnderMouseProperty);
            DelayTimer.Stop(element, TimerProperty);
        }
    }
}
