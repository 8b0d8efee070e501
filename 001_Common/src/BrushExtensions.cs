using System.Windows.Media;

namespace Common
{
    public static class BrushExtensions
    {
        /// <summary>
        /// A frozen brush of a colour as WPF reads it ("#FF1E88E5", "White"); the opacity scales the
        /// colour's own alpha.
        /// </summary>
        public static SolidColorBrush ToBrush(this string color, double opacity = 1)
        {
            var brushColor = (Color)ColorConverter.ConvertFromString(color);
            var brush = new SolidColorBrush(brushColor) { Opacity = opacity };
            brush.Freeze();
            return brush;
        }
    }
}
