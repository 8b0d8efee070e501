using System.Windows;

namespace Common
{
    public static class ThicknessExtensions
    {
        /// <summary>
        /// Adds to each side: (6,0,0,0) shifted by 5, -2, 0, 0 gives (11,-2,0,0).
        /// </summary>
        public static Thickness Shift(this Thickness t, double left, double top, double right, double bottom)
        {
            return new Thickness(t.Left + left, t.Top + top, t.Right + right, t.Bottom + bottom);
        }

        /// <summary>
        /// Each side times the factor: (1,0,1,0) times 2 gives (2,0,2,0).
        /// </summary>
        public static Thickness Multiply(this Thickness t, double factor)
        {
            return new Thickness(t.Left * factor, t.Top * factor, t.Right * factor, t.Bottom * factor);
        }

        public static bool IsDefault(this Thickness t)
        {
            return t.Equals(default(Thickness));
        }

        /// <summary>
        /// A thickness never stored reads as zero on every side.
        /// </summary>
        public static Thickness ToThickness(this SerializableThickness t)
        {
            return t == null ? default(Thickness) : new Thickness(t.Left, t.Top, t.Right, t.Bottom);
        }

        public static SerializableThickness ToSerializableThickness(this Thickness t)
        {
            return new SerializableThickness(t.Left, t.Top, t.Right, t.Bottom);
        }
    }

    public static class ThicknessHelper
    {
        /// <summary>
        /// One on each side that is set, zero on the others.
        /// </summary>
        public static Thickness Create(bool left, bool top, bool right, bool bottom)
        {
            return new Thickness(left ? 1 : 0, top ? 1 : 0, right ? 1 : 0, bottom ? 1 : 0);
        }
    }
}
