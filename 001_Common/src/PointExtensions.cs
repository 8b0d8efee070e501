/*
 * Arithmetic on WPF points that returns new points; Point is a value type, so the argument passed
 * in is a copy and stays as it was.
 */
using System.Windows;

namespace Common
{
    public static class PointExtensions
    {
        public static Point Shift(this Point p, double dx, double dy)
        {
            return new Point(p.X + dx, p.Y + dy);
        }

        public static Point Scale(this Point p, double scaleX, double scaleY)
        {
            return new Point(p.X * scaleX, p.Y * scaleY);
        }

        public static Point Shift(this Point p, Point delta)
        {
            return p.Shift(delta.X, delta.Y);
        }
    }
}
