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

        /// <summary>
        /// True when the two rectangles share some area; touching at an edge is not enough.
        /// </summary>
        public static bool OverlayedBy(this Rect rect, Rect other)
        {
            return rect.X < other.X + other.Width && other.X < rect.X + rect.Width
                && rect.Y < other.Y + other.Height && other.Y < rect.Y + rect.Height;
        }
    }
}
