/*
 * Runs an ICommand when a chosen event fires on a FrameworkElement, set up entirely through
 * attached properties. Assigning Command defers the wiring until the element is loaded, or does it
 * at once if the element already is. ElementLoaded then reads EventType and hooks one handler, and
 * Subscribed marks the element so this happens only once. The handlers look up Command and
 * CommandParameter when the event fires and run the command only if CanExecute allows it.
 */
using System.Windows;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace Common
{
    /// <summary>
    /// WPF の Behavior の代わり。変更通知をとるときは、使用しない。
    /// </summary>
    public class EventToCommand
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(EventToCommand), new PropertyMetadata(null, (a, b) =>
            {
                var el = a as FrameworkElement;

                // Only the first non-null assignment wires anything. Replacing one command with
                // another, or clearing it, leaves the existing hook alone, and a target that is
                // not a FrameworkElement is ignored.
                if(el == null || b.OldValue != null || b.NewValue == null || GetSubscribed(el))
                    return;

                el.Loaded += ElementLoaded;
                // An element that is already loaded may not raise Loaded again, so the handler is
                // called directly with a null event argument, which it does not use.
                if(el.IsLoaded)
                    ElementLoaded(el, null);
            }));

        public static readonly DependencyProperty EventTypeProperty =
            DependencyProperty.RegisterAttached("EventType", typeof(EventToCommandEventTypes), typeof(EventToCommand), new PropertyMetadata(EventToCommandEventTypes.MouseEnter));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(EventToCommand), new PropertyMetadata(null));

        /// <summary>
        /// Set once handlers are attached, so repeated Loaded events and the direct call above do
        /// not subscribe twice.
        /// </summary>
        public static readonly DependencyProperty SubscribedProperty =
            DependencyProperty.RegisterAttached("Subscribed", typeof(bool), typeof(EventToCommand), new PropertyMetadata(false));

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
        public static EventToCommandEventTypes GetEventType(DependencyObject obj)
        {
            return (EventToCommandEventTypes)obj.GetValue(EventTypeProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEventType(DependencyObject obj, EventToCommandEventTypes value)
        {
            obj.SetValue(EventTypeProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetSubscribed(DependencyObject obj)
        {
            return (bool)obj.GetValue(SubscribedProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSubscribed(DependencyObject obj, bool value)
        {
            obj.SetValue(SubscribedProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ElementLoaded(object sender, RoutedEventArgs e)
        {
            var el = sender as FrameworkElement;

            if(GetCommand(el) != null && !GetSubscribed(el))
            {
                // Set before wiring, so any later Loaded event for this element returns at the
                // check above.
                SetSubscribed(el, true);

                // EventType is read once here, so it must be set before the element loads;
                // changing it afterwards keeps the old event.
                var et = GetEventType(el);
                // A value without a case here attaches nothing, while Subscribed remains true.
                switch(et)
                {
                    case EventToCommandEventTypes.LostFocus:
                        el.PreviewLostKeyboardFocus += GotLostKeyboardFocus;
                        break;
                    case EventToCommandEventTypes.MouseEnter:
                        el.MouseEnter += MouseEnter;
                        break;
                    case EventToCommandEventTypes.MouseLeftButtonDown:
                        // The MouseEnter handler takes MouseEventArgs, which MouseButtonEventArgs
                        // derives from, so one handler serves the enter, press and leave cases
                        // alike.
                        el.MouseLeftButtonDown += MouseEnter;
                        break;
                    case EventToCommandEventTypes.MouseLeave:
                        el.MouseLeave += MouseEnter;
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void GotLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // The command is fetched at event time, so rebinding it after load takes effect;
            // clearing it to null makes Execute do nothing.
            Execute(GetCommand(sender as UIElement), GetCommandParameter(sender as UIElement));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void MouseEnter(object sender, MouseEventArgs e)
        {
            Execute(GetCommand(sender as UIElement), GetCommandParameter(sender as UIElement));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Execute(ICommand command, object parameter)
        {
            // A null command, or one whose CanExecute returns false, does nothing, and because no
            // handler marks its event handled, the event continues to other handlers either way.
            if(command != null && command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
