/*
 * Reads the cursor position through the Win32 GetCursorPos call in user32 and hands it back as a
 * WPF Point.
 */
using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    public static class MousePositionProvider
    {
        /// <summary>
        /// Sequential layout makes the two ints line up with the native POINT structure that the
        /// call fills.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        private static extern bool GetCursorPos(out POINT point);

        /// <summary>
        /// The cursor position in screen pixels.
        /// </summary>
        public static Point GetMousePositionOnScreen()
        {
            GetCursorPos(out POINT p);
            return new Point(p.X, p.Y);
        }
    }
}
