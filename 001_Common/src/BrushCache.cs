using System.Collections.Generic;
using System.Windows.Media;

namespace Common
{
    public static class BrushExtensions
    {
        public static Brush ToBrush(this string color)
        {
            return BrushCache.Default.GetBrush(color);
        }

        /// <summary>
        /// A frozen brush of the colour seen through the opacity (1 gives the shared cached brush).
        /// </summary>
        public static Brush ToBrush(this string color, double opacity)
        {
            if (opacity == 1)
                return color.ToBrush();

            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color)) { Opacity = opacity };
            brush.Freeze();
            return brush;
        }
    }

    /// <summary>
    /// Frozen brushes by colour text ("#RRGGBB" or a colour name), made once each.
    /// </summary>
    public class BrushCache
    {
        public static readonly BrushCache Default = new BrushCache();

        private readonly Dictionary<string, Brush> _brushes = new Dictionary<string, Brush>();

        public Brush GetBrush(string color)
        {
            lock (_brushes)
            {
                Brush brush;
                if (!_brushes.TryGetValue(color, out brush))
                {
                    brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
                    brush.Freeze();
                    _brushes.Add(color, brush);
                }

                return brush;
            }
        }
    }
}
