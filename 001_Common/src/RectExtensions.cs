using System.Windows;

namespace Common
{
    public static class RectExtensions
    {
        extension(Rect rect)
        {
            /// <summary>
            /// The middle point of the rectangle.
            /// </summary>
            public Point Center => new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }
    }
}
