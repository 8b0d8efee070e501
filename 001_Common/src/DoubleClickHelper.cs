/*
 * Turns a double press of the left or right mouse button on a FrameworkElement into a command call
 * and an observer callback, configured through attached properties. Setting Command or
 * DoubleClickObserver to a non-null value switches Enabled on, and switching Enabled on is what
 * hooks the mouse handler. ByRightClick is read only at that moment, so it must be set before
 * Command, DoubleClickObserver or Enabled to take effect. Command, its parameter and the observer
 * are read at each double press, so later changes to them apply without subscribing again.
 */
using System.Windows;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Common
{
    public class DoubleClickHelper
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(DoubleClickHelper), new PropertyMetadata(null, (a, b) =>
            {
                // Enables only when not already enabled, so setting both Command and
                // DoubleClickObserver still hooks a single handler.
                if(b.NewValue != null && !GetEnabled(a))
                    SetEnabled(a, true);
            }));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(DoubleClickHelper), new PropertyMetadata(null));

        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(DoubleClickHelper), new PropertyMetadata(false, (a, b) =>
            {
                if((bool)b.NewValue)
                {
                    var el = (FrameworkElement)a;

                    // The button is fixed here, and changing ByRightClick later does not move the
                    // handler to the other button.
                    if(GetByRightClick(el))
                        el.PreviewMouseRightButtonDown += (s, e1) =>
                        {
                            // ClickCount is 1 on the first press and 2 on the second within the
                            // system double-click time, so only the second press acts; a third
                            // quick press gives 3 and is ignored.
                            if(e1.ClickCount == 2)
                            {
                                var c = GetCommand(el);
                                // Execute is called without a CanExecute check, and a null command
                                // is skipped while the observer below is still notified.
                                if(c is ICommand && c != null)
                                    c.Execute(GetCommandParameter(el));

                                GetDoubleClickObserver(el)?.OnDoubleClick();

                                // Marking the preview event handled stops the matching bubbling
                                // MouseDown from reaching ordinary handlers on this element and
                                // its ancestors.
                                e1.Handled = true;
                            }
                        };
                    else
                        el.PreviewMouseLeftButtonDown += (s, e1) =>
                        {
                            // Same steps as the right-button branch, for the left button.
                            if(e1.ClickCount == 2)
                            {
                                var c = GetCommand(el);
                                if(c is ICommand && c != null)
                                    c.Execute(GetCommandParameter(el));

                                GetDoubleClickObserver(el)?.OnDoubleClick();

                                e1.Handled = true;
                            }
                        };
                }
            }));

        public static readonly DependencyProperty DoubleClickObserverProperty =
            DependencyProperty.RegisterAttached("DoubleClickObserver", typeof(IDoubleClickObserver), typeof(DoubleClickHelper), new PropertyMetadata(null, (a, b) =>
            {
                // Same auto-enable as Command, so an observer alone is enough to receive double
                // presses.
                if(b.NewValue != null && !GetEnabled(a))
                    SetEnabled(a, true);
            }));

        public static readonly DependencyProperty ByRightClickProperty =
            DependencyProperty.RegisterAttached("ByRightClick", typeof(bool), typeof(DoubleClickHelper), new PropertyMetadata(false));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ICommand GetCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(CommandProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(CommandProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetCommandParameter(DependencyObject obj)
        {
            return (object)obj.GetValue(CommandParameterProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDoubleClickObserver GetDoubleClickObserver(DependencyObject obj)
        {
            return (IDoubleClickObserver)obj.GetValue(DoubleClickObserverProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetDoubleClickObserver(DependencyObject obj, IDoubleClickObserver value)
        {
            obj.SetValue(DoubleClickObserverProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetByRightClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(ByRightClickProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetByRightClick(DependencyObject obj, bool value)
        {
            obj.SetValue(ByRightClickProperty, value);
        }
    }
}
