/*
 * Wires drag sources and drop targets through attached flags. At drag start, a source packs each
 * non-null item from its view model into a DataObject under its type's full name and starts a copy
 * drag. On a target, DragOver and Drop both go through Deliver. Deliver finds the view model's
 * IDropReceiver<T> for a dragged object and calls OnDragOver, then on drop Receive, by reflection.
 */
using System.Linq;
using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Drag and drop between the editor's views by their view models: a drag source's
    /// DataContext gives what is dragged (IMultipleDragSource), a drop target's DataContext takes
    /// the first of those it accepts (IDropReceiver of that object's type).
    /// </summary>
    public static class DragDropController
    {
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, OnIsDragSourceChanged));

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDropController), new PropertyMetadata(false, OnIsDropTargetChanged));

        public static void SetIsDragSource(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }

        public static void SetIsDropTarget(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDropTargetProperty, value);
        }

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Unsubscribing before the conditional add keeps one handler per element when the flag
            // is set again.
            StartDragEvent.SetEnabled(d, (bool)e.NewValue);
            StartDragEvent.RemoveDragInitiatedHandler(d, OnDragInitiated);
            if ((bool)e.NewValue)
                StartDragEvent.AddDragInitiatedHandler(d, OnDragInitiated);
        }

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            // Only UIElements can take drops; the flag is ignored on anything else.
            if (element == null)
                return;

            element.AllowDrop = (bool)e.NewValue;
            element.DragOver -= OnDragOver;
            element.Drop -= OnDrop;
            // The handlers are removed first, so clearing the flag detaches them and setting it
            // twice attaches them once.
            if (!(bool)e.NewValue)
                return;

            element.DragOver += OnDragOver;
            element.Drop += OnDrop;
        }

        private static void OnDragInitiated(object sender, RoutedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var datas = (element.DataContext as IMultipleDragSource)?.GetDragDatas();
            if (datas == null || datas.Count == 0)
                return;

            var dataObject = new DataObject();
            // Null items are skipped; each item is keyed by its type's full name, and Deliver
            // reads those keys back as formats.
            foreach (var data in datas.Where(x => x != null))
                dataObject.SetData(data.GetType().FullName, data);
            DragDrop.DoDragDrop(element, dataObject, DragDropEffects.Copy);
        }

        private static void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = Deliver(sender, e, "OnDragOver") ? DragDropEffects.Copy : DragDropEffects.None;
            // Handled stops the drag events bubbling to an outer drop target; Copy matches the
            // only effect DoDragDrop allows.
            e.Handled = true;
        }

        private static void OnDrop(object sender, DragEventArgs e)
        {
            // Receive is called only if OnDragOver still accepts the object at drop time.
            if (Deliver(sender, e, "OnDragOver"))
                Deliver(sender, e, "Receive");
            e.Handled = true;
        }

        /// <summary>
        /// Calls the method of the target's IDropReceiver for the first dragged object it takes;
        /// OnDragOver tells whether it takes it.
        /// </summary>
        private static bool Deliver(object sender, DragEventArgs e, string method)
        {
            var target = (sender as FrameworkElement)?.DataContext;
            if (target == null)
                return false;

            foreach (var format in e.Data.GetFormats())
            {
                var data = e.Data.GetData(format);
                // The first implemented IDropReceiver<T> whose T the data is an instance of; e.g.
                // a view model with IDropReceiver<Filter> matches a dragged Filter.
                var receiver = target.GetType().GetInterfaces().FirstOrDefault(x =>
                    x.IsGenericType && x.GetGenericTypeDefinition() == typeof(IDropReceiver<>) && x.GetGenericArguments()[0].IsInstanceOfType(data));
                if (receiver == null)
                    continue;

                var result = receiver.GetMethod(method).Invoke(target, new[] { data });
                // The search stops at the first format that has a receiver, even when OnDragOver
                // declines it. Receive returns void, so Invoke yields null, which is not a bool
                // and counts as true.
                return !(result is bool) || (bool)result;
            }

            return false;
        }
    }
}
