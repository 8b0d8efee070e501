using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace ZenreVex.Common
{
    /// <summary>
    /// A colour kept as a string ("#FF1E88E5", "White") to a brush; no colour gives no brush.
    /// </summary>
    public class StringOrNullToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = value as string;
            return string.IsNullOrEmpty(text) ? null : (Brush)new BrushConverter().ConvertFromString(text);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString();
        }
    }
}
