/*
 * Copies an element's rendered size into writable attached properties, so layout sizes that have
 * no public setter can be bound. Setting Enabled to true hooks a notification source: a
 * NotifyWidthChangedDataGridColumn reports its width through its ActualWidthChanged event, and any
 * other object is treated as a FrameworkElement whose SizeChanged event updates both width and
 * height.
 */
namespace ZenreVex.Common
{
    using System.Windows;
    using System.Windows.Controls;

    public class ActualSizeBindingHelper
    {
        /// <summary>
        /// Both size properties start at 0.0 and keep that value until the first change
        /// notification arrives after Enabled has been set to true.
        /// </summary>
        public static readonly DependencyProperty ActualWidthProperty = DependencyProperty.RegisterAttached(
            "ActualWidth", typeof(double), typeof(ActualSizeBindingHelper), new PropertyMetadata(0.0));

        public static readonly DependencyProperty ActualHeightProperty = DependencyProperty.RegisterAttached(
            "ActualHeight", typeof(double), typeof(ActualSizeBindingHelper), new PropertyMetadata(0.0));

        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(ActualSizeBindingHelper), new PropertyMetadata(false, OnEnabledPropertyChanged));

        private static void OnEnabledPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            // Only a change to true subscribes. Setting Enabled back to false leaves the handler
            // attached, and each later change to true adds another handler.
            if ((bool)e.NewValue)
            {
                // A column is not a FrameworkElement, so only its width is mirrored. Any other
                // object that is not a FrameworkElement throws InvalidCastException at the cast
                // below.
                if (o is NotifyWidthChangedDataGridColumn column)
                {
                    column.ActualWidthChanged += () => SetActualWidth(o, column.ActualWidth);
                }
                else
                {
                    var el = (FrameworkElement)o;
                    el.SizeChanged += (s, e1) =>
                    {
                        SetActualWidth(el, el.ActualWidth);
                        SetActualHeight(el, el.ActualHeight);
                    };
                }
            }
        }

        public static double GetActualWidth(DependencyObject obj)
        {
            return (double)obj.GetValue(ActualWidthProperty);
        }

        public static void SetActualWidth(DependencyObject obj, double value)
        {
            obj.SetValue(ActualWidthProperty, value);
        }

        public static double GetActualHeight(DependencyObject obj)
        {
            return (double)obj.GetValue(ActualHeightProperty);
        }

        public static void SetActualHeight(DependencyObject obj, double value)
        {
            obj.SetValue(ActualHeightProperty, value);
        }

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }
    }
}
