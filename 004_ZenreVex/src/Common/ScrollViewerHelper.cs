/*
 * Attached properties that give a ScrollViewer a two-way "scrolled to top" flag, and that let
 * Shift plus the mouse wheel scroll an element's inner ScrollViewer sideways. Enabling the binding
 * subscribes to ScrollChanged, which writes IsScrolledToUp from the vertical offset. Writing true
 * to IsScrolledToUp from outside scrolls the viewer to the top. A shared static flag keeps the
 * viewer's own updates from looping back into a scroll.
 */
namespace ZenreVex.Common
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using global::Common;

    public class ScrollViewerHelper
    {
        public static readonly DependencyProperty EnableScrollingToUpBindingProperty = DependencyProperty.RegisterAttached(
            "EnableScrollingToUpBinding",
            typeof(bool),
            typeof(ScrollViewerHelper),
            new PropertyMetadata(false, OnEnableScrollingToUpPropertyChanged));

        /// <summary>
        /// Defaults to true, so the callback runs only when the value actually changes, for example
        /// from false to true. Assigning true to a viewer whose flag never became false does not
        /// scroll it.
        /// </summary>
        public static readonly DependencyProperty IsScrolledToUpProperty = DependencyProperty.RegisterAttached(
            "IsScrolledToUp", typeof(bool), typeof(ScrollViewerHelper), new PropertyMetadata(true, OnIsScrolledToUpPropertyChanged));

        /// <summary>
        /// Static, so every ScrollViewer shares it. It is set only while SenderOnScrollChanged
        /// writes the flag.
        /// </summary>
        private static bool isUpdating;

        public static readonly DependencyProperty UseHorizontalScrollingProperty =
            DependencyProperty.RegisterAttached("UseHorizontalScrolling", typeof(bool), typeof(ScrollViewerHelper), new PropertyMetadata(false, OnUseHorizontalScrollingPropertyChanged));

        public static bool GetEnableScrollingToUpBinding(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableScrollingToUpBindingProperty);
        }

        public static void SetEnableScrollingToUpBinding(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableScrollingToUpBindingProperty, value);
        }

        public static bool GetIsScrolledToUp(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsScrolledToUpProperty);
        }

        public static void SetIsScrolledToUp(DependencyObject obj, bool value)
        {
            obj.SetValue(IsScrolledToUpProperty, value);
        }

        private static void OnIsScrolledToUpPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            if (isUpdating)
            {
                return;
            }

            // Only true triggers a scroll. A false value written from outside is just stored.
            if ((bool)args.NewValue)
            {
                var scrollViewer = (ScrollViewer)obj;
                scrollViewer.ScrollToTop();
            }
        }

        private static void OnEnableScrollingToUpPropertyChanged(DependencyObject a, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true subscribes, and setting false leaves the handler attached. A
            // target that is not a ScrollViewer throws InvalidCastException.
            if ((bool)e.NewValue)
            {
                ((ScrollViewer)a).ScrollChanged += SenderOnScrollChanged;
            }
        }

        private static void SenderOnScrollChanged(object sender, ScrollChangedEventArgs args1)
        {
            isUpdating = true;
            var scrollChanged = (ScrollViewer)sender;
            // The offset is checked with IsAlmostZero and 1e-05, so a viewer at offset 0 reports
            // true and a viewer scrolled down reports false. The new value also flows out through
            // any binding.
            SetIsScrolledToUp(scrollChanged, scrollChanged.VerticalOffset.IsAlmostZero(1e-05));
            isUpdating = false;
        }

        private static void OnUseHorizontalScrollingPropertyChanged(DependencyObject a, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (!(a is FrameworkElement el))
                {
                    throw new ArgumentException("Element is not an FrameworkElement");
                }

                el.PreviewMouseWheel += (sender, args) =>
                {
                    // The comparison is exact, so Shift combined with Ctrl or Alt does not count.
                    if (Keyboard.Modifiers != ModifierKeys.Shift)
                    {
                        return;
                    }

                    var child = el.FindChild<ScrollViewer>();
                    if (child == null)
                    {
                        return;
                    }

                    // Wheel down gives a negative Delta and moves right one line; wheel up moves
                    // left one line.
                    if (args.Delta < 0)
                    {
                        child.LineRight();
                    }
                    else
                    {
                        child.LineLeft();
                    }

                    // Marking the event handled stops the same wheel event from also scrolling
                    // vertically.
                    args.Handled = true;
                };
            }
        }

        /// <summary>
        /// These accessors are typed to ItemsControl, while the change handler accepts any
        /// FrameworkElement.
        /// </summary>
        public static void SetUseHorizontalScrolling(System.Windows.Controls.ItemsControl element, bool value)
        {
            element.SetValue(UseHorizontalScrollingProperty, value);
        }

        public static bool GetUseHorizontalScrolling(System.Windows.Controls.ItemsControl element)
        {
            return (bool)element.GetValue(UseHorizontalScrollingProperty);
        }
    }
}
