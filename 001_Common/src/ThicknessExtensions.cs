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
        /// True for the zero thickness, which a Thickness field holds until it is set.
        /// </summary>
        public static bool IsDefault(this Thickness t)
        {
            return t == default(Thickness);
        }
    }
}
