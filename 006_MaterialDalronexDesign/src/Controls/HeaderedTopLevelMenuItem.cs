/*
 * Extends MenuItem with a HeaderContent dependency property that takes any object and defaults to
 * null, and gives the type its own default style key.
 */
using System.Windows;
using System.Windows.Controls;

namespace MaterialDalronexDesign.Controls
{
    public class HeaderedTopLevelMenuItem : MenuItem
    {
        public static readonly DependencyProperty HeaderContentProperty = DependencyProperty.Register("HeaderContent", typeof(object), typeof(HeaderedTopLevelMenuItem), new PropertyMetadata(null));

        static HeaderedTopLevelMenuItem()
        {
            // Makes WPF look up the default style keyed by this type instead of inheriting
            // MenuItem's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HeaderedTopLevelMenuItem), new FrameworkPropertyMetadata(typeof(HeaderedTopLevelMenuItem)));
        }

        public object HeaderContent
        {
            get
            {
                return GetValue(HeaderContentProperty);
            }
            set
            {
                SetValue(HeaderContentProperty, value);
            }
        }
    }
}
