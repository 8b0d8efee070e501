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
            if (font.IsUnderlined && element is Inline inline)
                inline.TextDecorations = System.Windows.TextDecorations.Underline;

            return element;
        }

        /// <summary>
        /// Shows the text's colour through the opacity (1 leaves it as it is).
        /// </summary>
        public static T WithForegroundOpacity<T>(this T element, double opacity) where T : TextElement
        {
            if (opacity >= 1 || element.Foreground == null)
                return element;

            var brush = element.Foreground.Clone();
            brush.Opacity = opacity;
            brush.Freeze();
            element.Foreground = brush;
            return element;
        }

        /// <summary>
        /// Applies the font's colour, size and underline to a whole text block; without a font the
        /// default font applies, and without either the block stays as it is.
        /// </summary>
        public static System.Windows.Controls.TextBlock WithFontOptions(this System.Windows.Controls.TextBlock element, FontOptions font, FontOptions defaultFont = null)
        {
            font ??= defaultFont;
            if (font == null)
                return element;

            if (font.FontSize > 0)
                element.FontSize = font.FontSize;
            if (font.Foreground != null)
                element.Foreground = (Brush)new BrushConverter().ConvertFromString(font.Foreground);
            if (font.IsUnderlined)
                element.TextDecorations = System.Windows.TextDecorations.Underline;

            return element;
        }
    }
}
