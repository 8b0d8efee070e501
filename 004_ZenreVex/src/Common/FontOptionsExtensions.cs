using System.Windows.Documents;
using System.Windows.Media;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public static class FontOptionsExtensions
    {
        /// <summary>
        /// Applies the font's colour and size; a null font leaves the text as it is.
        /// </summary>
        public static T WithFontOptions<T>(this T element, FontOptions font) where T : TextElement
        {
            if (font == null)
                return element;

            if (font.FontSize > 0)
                element.FontSize = font.FontSize;
            if (font.Foreground != null)
                element.Foreground = (Brush)new BrushConverter().ConvertFromString(font.Foreground);

            return element;
        }

        /// <summary>
        /// A null font takes defaultFont; with neither the text stays as it is.
        /// </summary>
        public static System.Windows.Controls.TextBlock WithFontOptions(this System.Windows.Controls.TextBlock element, FontOptions font, FontOptions defaultFont = null)
        {
            font = font ?? defaultFont;
            if (font == null)
                return element;

            if (font.FontSize > 0)
                element.FontSize = font.FontSize;
            if (font.Foreground != null)
                element.Foreground = (Brush)new BrushConverter().ConvertFromString(font.Foreground);

            return element;
        }
    }
}
