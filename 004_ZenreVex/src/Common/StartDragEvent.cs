/*
 * Tracks a drag for each element through a private attached property, so one set of static
 * handlers serves every element. Button down records the press point, and each move while the
 * point is set checks the distance. Button up, or a move with the button released, clears the
 * point. The event fires at most once per press, because the point is cleared before the event is
 * raised.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// An attached event raised on an element once the left mouse button, pressed on it, has moved
    /// further than the system's drag distance; Enabled switches it on for the element.
    /// </summary>
    public static class StartDragEvent
    {
        public static readonly RoutedEvent DragInitiatedEvent =
            EventManager.RegisterRoutedEvent("DragInitiated", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(StartDragEvent));

        /// <summary>
        /// Defaults to false, and only changes call OnEnabledChanged, so an element gets its
        /// handlers once the property is set to true.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(StartDragEvent), new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// Where the button went down, relative to the element; unset while it is up.
        /// </summary>
        private static readonly DependencyProperty PressPointProperty =
            DependencyProperty.RegisterAttached("PressPoint", typeof(Point?), typeof(StartDragEvent), new PropertyMetadata(null));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        /// <summary>
        /// This Add and Remove pair lets XAML attach DragInitiated handlers; objects that are not a
        /// UIElement are ignored.
        /// </summary>
        public static void AddDragInitiatedHandler(DependencyObject obj, RoutedEventHandler handler)
        {
            (obj as UIElement)?.AddHandler(DragInitiatedEvent, handler);
        }

        public static void RemoveDragInitiatedHandler(DependencyObject obj, RoutedEventHandler handler)
        {
            (obj as UIElement)?.RemoveHandler(DragInitiatedEvent, handler);
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            if (element == null)
                return;

            // Removing first keeps the handlers from doubling when Enabled is set again; removing
            // a handler that was never added does nothing.
            element.PreviewMouseLeftButtonDown -= OnMouseDown;
            element.PreviewMouseMove -= OnMouseMove;
            element.PreviewMouseLeftButtonUp -= OnMouseUp;
            if (!(bool)e.NewValue)
                return;

            element.PreviewMouseLeftButtonDown += OnMouseDown;
            element.PreviewMouseMove += OnMouseMove;
            element.PreviewMouseLeftButtonUp += OnMouseUp;
        }

        private static void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = (UIElement)sender;
            // Preview events tunnel, so the element sees the press before its children and gets
            // the point even when a child handles the click.
            element.SetValue(PressPointProperty, e.GetPosition(element));
        }

        private static void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            ((UIElement)sender).ClearValue(PressPointProperty);
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var pressPoint = (Point?)element.GetValue(PressPointProperty);
            if (pressPoint == null)
                return;

            // The button can be released where this element never sees the up event, such as
            // outside it; the stale point is dropped here.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                element.ClearValue(PressPointProperty);
                return;
            }

            Vector moved = e.GetPosition(element) - pressPoint.Value;
            // The drag waits only while both offsets stay under their limits. With limits of 4, a
            // move of (5, 1) raises the event and a move of (3, 3) does not.
            if (Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            element.ClearValue(PressPointProperty);
            element.RaiseEvent(new RoutedEventArgs(DragInitiatedEvent, element));
        }
    }
}
