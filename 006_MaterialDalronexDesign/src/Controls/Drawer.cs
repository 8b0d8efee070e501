/*
 * Declares the drawer's IsOpened dependency property, false by default, and ties the control to
 * its own default style so the theme's template can read it.
 */
using System.Windows;
using System.Windows.Controls;

namespace MaterialDalronexDesign.Controls
{
    /// <summary>
    /// Navigation drawer of MaterialWindow; its template shows the content only while IsOpened.
    /// </summary>
    public class Drawer : ContentControl
    {
        public static readonly DependencyProperty IsOpenedProperty = DependencyProperty.Register("IsOpened", typeof(bool), typeof(Drawer), new PropertyMetadata(false));

        static Drawer()
        {
            // Without this override the control would use the ContentControl style instead of the
            // Drawer template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Drawer), new FrameworkPropertyMetadata(typeof(Drawer)));
        }

        public bool IsOpened
        {
            get
            {
                return (bool)GetValue(IsOpenedProperty);
            }
            set
            {
                SetValue(IsOpenedProperty, value);
            }
        }
    }
}
