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

        /// <summary>
        /// The rectangle shrunk by the margin on every side; never below zero size.
        /// </summary>
        public static Rect SubsctractMargin(this Rect rect, double margin)
        {
            return new Rect(rect.X + margin, rect.Y + margin, System.Math.Max(0, rect.Width - 2 * margin), System.Math.Max(0, rect.Height - 2 * margin));
        }

        /// <summary>
        /// The top edge moved up by the amount (down for a negative one), the bottom kept.
        /// </summary>
        public static Rect ExtentTop(this Rect rect, double amount)
        {
            return new Rect(rect.X, rect.Y - amount, rect.Width, System.Math.Max(0, rect.Height + amount));
        }
    }
}
