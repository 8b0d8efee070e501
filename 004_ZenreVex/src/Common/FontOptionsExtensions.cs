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
    }
}
