/*
 * Fluent helpers for WPF elements: most set one layout property (opacity, margin, alignment, size
 * limits, padding) and return the same element, so several calls can chain inside a declaration.
 * The rest search the visual tree depth-first by name or type, walk up to the nearest ancestor of
 * a type, wrap an element in a rounded Border, or hook Loaded to hide an element after a delay or
 * to centre a window on the mouse pointer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common
{
    /// <summary>
    /// Useful for initializers (usually possible while declaring the vars).
    /// </summary>
    public static class FrameworkElementExtensions
    {
        public static T WithOpacity<T>(this T el, double opacity)
                    where T : FrameworkElement
        {
            el.Opacity = opacity;
            return el;
        }

        /// <summary>
        /// With its default left of 6, WithMargin() called with no arguments gives (6,0,0,0), not
        /// zero, and each call replaces the whole margin.
        /// </summary>
        public static T WithMargin<T>(this T el,
            double left = 6.0, double top = 0, double right = 0, double bottom = 0)
            where T : FrameworkElement
        {
            el.Margin = new Thickness()
            {
                Left = left,
                Top = top,
                Right = right,
                Bottom = bottom
            };
            return el;
        }

        /// <summary>
        /// Adds the offsets to the current left and top and keeps right and bottom, so a margin of
        /// (6,0,0,0) shifted by (2,3) becomes (8,3,0,0).
        /// </summary>
        public static void ShiftMargin(this FrameworkElement el, double dx, double dy)
        {
            el.WithMargin(el.Margin.Left + dx, el.Margin.Top + dy,
                el.Margin.Right, el.Margin.Bottom);
        }

        public static void ShiftMargin(this FrameworkElement el, Point p)
        {
            el.ShiftMargin(p.X, p.Y);
        }

        /// <summary>
        /// A true top gives Top and a false one Bottom, and a true left gives Left and a false one
        /// Right, so the result is always one of the four corners.
        /// </summary>
        public static T Align<T>(
            this T el,
            bool left = true, bool top = true, bool right = false, bool bottom = false)
            where T : FrameworkElement
        {
            el.VerticalAlignment = top ? VerticalAlignment.Top : VerticalAlignment.Bottom;
            el.HorizontalAlignment = left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            return el;
        }

        public static T AlignToLeft<T>(this T el)
            where T : FrameworkElement
        {
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        public static T AlignLeftCenter<T>(this T el)
        where T : FrameworkElement
        {
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        /// <summary>
        /// This helper and the four after it return null for a null element, while AlignToLeft,
        /// AlignLeftCenter, AlignToCenter and AlignToStretchCenter dereference the element at once
        /// and throw a NullReferenceException.
        /// </summary>
        public static T AlignLeftBottom<T>(this T el)
        where T : FrameworkElement
        {
            if (el == null)
                return null;
            el.VerticalAlignment = VerticalAlignment.Bottom;
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        /// <summary>
        /// Sets only the vertical alignment and leaves the horizontal one as it was.
        /// </summary>
        public static T AlignBottom<T>(this T el)
            where T : FrameworkElement
        {
            if (el == null)
                return null;
            el.VerticalAlignment = VerticalAlignment.Bottom;
            return el;
        }

        public static T AlignLeftTop<T>(this T el)
        where T : FrameworkElement
        {
            if (el == null)
                return null;
            el.VerticalAlignment = VerticalAlignment.Top;
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        public static T AlignRightCenter<T>(this T el)
        where T : FrameworkElement
        {
            if (el == null)
                return null;
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Right;
            return el;
        }

        public static T AlignRightTop<T>(this T el)
        where T : FrameworkElement
        {
            if (el == null)
                return null;
            el.VerticalAlignment = VerticalAlignment.Top;
            el.HorizontalAlignment = HorizontalAlignment.Right;
            return el;
        }

        public static T AlignToCenter<T>(this T el)
            where T : FrameworkElement
        {
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Center;
            return el;
        }

        public static T AlignToStretchCenter<T>(this T el)
            where T : FrameworkElement
        {
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Stretch;
            return el;
        }

        /// <summary>
        /// Searches depth-first in pre-order: the element itself is tested first, then each child
        /// subtree in turn, and the break stops at the first match. Only FrameworkElements are
        /// compared by Name, and a null parent or a null or empty name gives null at once.
        /// </summary>
        public static DependencyObject FindChild(this DependencyObject parent, string name)
        {
            if (parent == null)
                return null;

            if (string.IsNullOrEmpty(name))
                return null;

            if (parent is FrameworkElement && (parent as FrameworkElement).Name == name)
                return parent;

            DependencyObject foundChild = null;
            // ApplyTemplate builds a control's template if it has not yet been applied, so the
            // children that the template creates exist when they are counted below.
            if (parent is FrameworkElement)
                (parent as FrameworkElement).ApplyTemplate();
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                // Recurses with the same name, and a null result means that subtree holds no
                // match, so the loop moves on to the next child.
                foundChild = VisualTreeHelper.GetChild(parent, i).FindChild(name);
                if (foundChild != null)
                    break;
            }
            return foundChild;
        }

        /// <summary>
        /// The window that holds the element; null when it is in none.
        /// </summary>
        public static Window FindParentWindow(this DependencyObject element)
        {
            return Window.GetWindow(element);
        }

        /// <summary>
        /// The nearest visual ancestor of type T; null when there is none.
        /// </summary>
        public static T FindParent<T>(this DependencyObject element) where T : DependencyObject
        {
            // The search starts at the parent, so the element itself is never returned even when
            // it is a T, and reaching the root gives null.
            var parent = VisualTreeHelper.GetParent(element);
            while (parent != null && !(parent is T))
                parent = VisualTreeHelper.GetParent(parent);
            return parent as T;
        }

        /// <summary>
        /// Searches in the same depth-first order as the name search but matches on type, so an
        /// element that is already a T returns itself rather than a descendant.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject
        {
            if (parent == null)
                return null;
            if (parent is T)
                return parent as T;

            DependencyObject foundChild = null;
            if (parent is FrameworkElement)
                (parent as FrameworkElement).ApplyTemplate();
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                foundChild = VisualTreeHelper.GetChild(parent, i).FindChild<T>();
                if (foundChild != null)
                    break;
            }
            return foundChild as T;
        }

        /// <summary>
        /// The element inside a border of this background with corners rounded by the radius.
        /// </summary>
        public static Border PackIntoBorder(this FrameworkElement el, Brush background, double cornerRadius)
        {
            // The element becomes the border's only child, so the returned Border is what goes
            // into the layout in its place.
            return new Border { Child = el, Background = background, CornerRadius = new CornerRadius(cornerRadius) };
        }

        /// <summary>
        /// The same with the background given as a colour string ("#353535").
        /// </summary>
        public static Border PackIntoBorder(this FrameworkElement el, string background, double cornerRadius)
        {
            return el.PackIntoBorder(background.ToBrush(), cornerRadius);
        }

        /// <summary>
        /// The element collapses the given milliseconds after it is first shown.
        /// </summary>
        public static T HideAfterLoaded<T>(this T el, int milliseconds) where T : FrameworkElement
        {
            // Every Loaded event starts its own timer, so an element that is loaded again after
            // removal is hidden again after the same delay.
            el.Loaded += (sender, args) =>
            {
                var timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromMilliseconds(milliseconds) };
                timer.Tick += (o, e) =>
                {
                    // Stopping in the first Tick makes each timer fire only once, and the
                    // DispatcherTimer ticks on the dispatcher of the thread that handled Loaded,
                    // so Visibility is set on that thread.
                    timer.Stop();
                    el.Visibility = Visibility.Collapsed;
                };
                timer.Start();
            };
            return el;
        }

        /// <summary>
        /// The window opens centred on the mouse pointer.
        /// </summary>
        public static T SetOpenInCenterMouse<T>(this T window) where T : Window
        {
            // A Manual start-up location leaves Left and Top to the code instead of to the
            // window's own placement.
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            // Placement waits for Loaded because ActualWidth and ActualHeight are known only after
            // layout. With the pointer at (800, 600) and a 400 by 300 window, Left becomes 600 and
            // Top 450.
            window.Loaded += (sender, args) =>
            {
                Point mouse = MousePositionProvider.GetMousePositionOnScreen();
                window.Left = mouse.X - window.ActualWidth / 2;
                window.Top = mouse.Y - window.ActualHeight / 2;
            };
            return window;
        }

        public static T WithMaxHeight<T>(this T el, double maxHeight)
            where T : FrameworkElement
        {
            el.MaxHeight = maxHeight;
            return el;
        }

        public static T WithMaxWidth<T>(this T el, double maxWidth)
            where T : FrameworkElement
        {
            el.MaxWidth = maxWidth;
            return el;
        }

        /// <summary>
        /// As for a control: a border is no control, yet has padding.
        /// </summary>
        public static Border WithPadding(this Border el,
            double left, double top = 0, double right = 0, double bottom = 0)
        {
            el.Padding = new Thickness(left, top, right, bottom);
            return el;
        }

        /// <summary>
        /// Left has no default, so WithPadding(4) gives (4,0,0,0).
        /// </summary>
        public static T WithPadding<T>(this T el,
            double left, double top = 0, double right = 0, double bottom = 0)
            where T : Control
        {
            el.Padding = new Thickness(left, top, right, bottom);
            return el;
        }
    }
}
