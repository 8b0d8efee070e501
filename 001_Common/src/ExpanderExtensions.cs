/*
 * Attaches a saver object to a WPF Expander through the StateSaver attached property and returns
 * the expander, so the call can sit inside an initializer chain. The caller passes either its own
 * IExpanderStateConfig or a plain settings object with a property name. In the second case
 * ExpanderStateConfig wraps the object, reads and writes that bool property by reflection, and
 * calls the object's Save method the same way.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public static partial class ExpanderExtensions
    {
        /// <summary>
        /// The saver is stored as a value on the expander, so it stays referenced from that
        /// expander, and a second SaveExpansionState call replaces the earlier saver.
        /// </summary>
        public static readonly DependencyProperty StateSaverProperty =
            DependencyProperty.RegisterAttached("StateSaver", typeof(ExpanderStateSaver), typeof(ExpanderExtensions), new PropertyMetadata());

        public static ExpanderStateSaver GetStateSaver(DependencyObject obj)
        {
            return (ExpanderStateSaver)obj.GetValue(StateSaverProperty);
        }

        public static void SetStateSaver(DependencyObject obj, ExpanderStateSaver value)
        {
            obj.SetValue(StateSaverProperty, value);
        }

        public static T SaveExpansionState<T>(this T expander, object config, string propertyName)
            where T : Expander
        {
            SetStateSaver(expander, new ExpanderStateSaver(expander,
                new ExpanderStateConfig(config, propertyName)));
            return expander;
        }

        public static T SaveExpansionState<T>(this T expander, IExpanderStateConfig iExpanderStateConfig)
            where T : Expander
        {
            SetStateSaver(expander, new ExpanderStateSaver(expander, iExpanderStateConfig));
            return expander;
        }

        private partial class ExpanderStateConfig : IExpanderStateConfig
        {
            private readonly object _config;
            private readonly string _propertyName;

            public bool IsExpanded
            {
                // The named property must exist and hold a bool, because GetProperty returns null
                // for an unknown name and the cast fails for any other type.
                get { return (bool)_config.GetType().GetProperty(_propertyName).GetValue(_config); }
                set { _config.GetType().GetProperty(_propertyName).SetValue(_config, value); }
            }

            public void Save()
            {
                _config.GetType().GetMethod("Save").Invoke(_config, null);
            }
        }
    }
}
