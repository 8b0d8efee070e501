using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Common
{
    /// <summary>
    /// A one-way value converter that XAML can create in place, as a markup extension.
    /// </summary>
    public abstract class MarkupConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
