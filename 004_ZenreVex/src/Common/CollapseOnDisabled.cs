/*
 * Makes a UIElement drop out of layout while it is disabled. Once the attached Enable property
 * becomes true, Visibility is set from IsEnabled right away and then updated on each
 * IsEnabledChanged: Collapsed when disabled, Visible when enabled.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class CollapseOnDisabled
    {
        public static readonly DependencyProperty EnableProperty =
            DependencyProperty.RegisterAttached(
                "Enable",
                typeof(bool),
                typeof(CollapseOnDisabled),
                new PropertyMetadata(false, OnEnablePropertyChanged));

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        private static void OnEnablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var el = d as UIElement;
            // Only a change to true is acted on, so switching back to false leaves the current
            // Visibility and the subscription in place.
            if ((bool)e.NewValue)
            {
                // The current state is applied here because IsEnabledChanged fires only on later
                // changes.
                if (!el.IsEnabled)
                    el.Visibility = Visibility.Collapsed;
                else
                    el.Visibility = Visibility.Visible;

                el.IsEnabledChanged += (s, args) =>
                {
                    if (el.IsEnabled)
                        el.Visibility = Visibility.Visible;
                    else
                        el.Visibility = Visibility.Collapsed;
                };
            }
        }
    }
}
