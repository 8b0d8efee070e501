/*
 * Makes a text box select all its text when it gains keyboard focus. A click on an unfocused box
 * focuses it and consumes the click, so the click does not replace that selection with a caret.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZenreVex.Common
{
    public class ClickSelectTextBox : TextBox
    {
        static ClickSelectTextBox()
        {
            // The final true makes both handlers run even when another handler has already marked
            // the event handled.
            EventManager.RegisterClassHandler(typeof(ClickSelectTextBox), PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPreviewMouseDownEvent), true);
            EventManager.RegisterClassHandler(typeof(ClickSelectTextBox), GotKeyboardFocusEvent, new RoutedEventHandler(OnGotKeyboardFocusEvent), true);
        }

        private static void OnPreviewMouseDownEvent(object sender, MouseButtonEventArgs e)
        {
            // Starts at the clicked visual and walks up through its parents, because the click
            // usually lands on an inner part of the box's template.
            DependencyObject dependencyObject = e.OriginalSource as UIElement;

            while (dependencyObject != null)
            {
                if (dependencyObject is TextBox tb) {
                    // When the box already has focus, the click passes through so it can place the
                    // caret normally.
                    if (tb.IsKeyboardFocusWithin)
                        break;

                    tb.Focus();
                    // Marking the press handled stops the box's own mouse handling from clearing
                    // the selection that focusing just made.
                    e.Handled = true;
                    break;
                }

                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }
        }

        private static void OnGotKeyboardFocusEvent(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is TextBox textBox)
                textBox.SelectAll();
        }
    }
}
