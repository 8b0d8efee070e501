using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace Common
{
    /// <summary>
    /// Top-level windows of the desktop (user32): finding a window by its title and class, and its
    /// client area in screen coordinates.
    /// </summary>
    public static class WinApiHelper
    {
        private delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int X, Y;
        }

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern bool EnumChildWindows(IntPtr parent, EnumWindowsProc callback, IntPtr lParam);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int maxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassName(IntPtr hwnd, StringBuilder className, int maxCount);

        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hwnd);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hwnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hwnd, ref POINT point);

        [DllImport("user32.dll", EntryPoint = "MoveWindow")]
        private static extern bool MoveWindowNative(IntPtr hwnd, int x, int y, int width, int height, bool repaint);

        /// <summary>
        /// The first visible top-level window of the class (any class for null) whose title
        /// matches; zero when none does.
        /// </summary>
        public static IntPtr FindTable(Func<string, bool> isTitleMatch, string className)
        {
            var found = IntPtr.Zero;
            EnumWindows((hwnd, l) => !TryMatch(hwnd, isTitleMatch, className, ref found), IntPtr.Zero);
            return found;
        }

        /// <summary>
        /// As FindTable, also looking among the child windows of each top-level window, where the
        /// Pacific client keeps its tables.
        /// </summary>
        public static IntPtr FindTablePacific(Func<string, bool> isTitleMatch, string className)
        {
            var found = FindTable(isTitleMatch, className);
            if (found != IntPtr.Zero)
                return found;

            EnumWindows((top, l) =>
            {
                EnumChildWindows(top, (hwnd, l2) => !TryMatch(hwnd, isTitleMatch, className, ref found), IntPtr.Zero);
                return found == IntPtr.Zero;
            }, IntPtr.Zero);
            return found;
        }

        /// <summary>
        /// The window's client area in screen coordinates; null when the window is gone.
        /// </summary>
        public static Rect? GetClientArea(IntPtr hwnd)
        {
            var topLeft = new POINT();
            if (!GetClientRect(hwnd, out var rect) || !ClientToScreen(hwnd, ref topLeft))
                return null;

            return new Rect(topLeft.X, topLeft.Y, rect.Right - rect.Left, rect.Bottom - rect.Top);
        }

        public static string GetWindowTitle(IntPtr hwnd)
        {
            var title = new StringBuilder(512);
            GetWindowText(hwnd, title, title.Capacity);
            return title.ToString();
        }

        public static bool MoveWindow(IntPtr hwnd, int x, int y, int width, int height, bool repaint)
        {
            return MoveWindowNative(hwnd, x, y, width, height, repaint);
        }

        private static bool TryMatch(IntPtr hwnd, Func<string, bool> isTitleMatch, string className, ref IntPtr found)
        {
            if (!IsWindowVisible(hwnd))
                return false;

            if (className != null)
            {
                var cls = new StringBuilder(256);
                GetClassName(hwnd, cls, cls.Capacity);
                if (cls.ToString() != className)
                    return false;
            }

            if (!isTitleMatch(GetWindowTitle(hwnd)))
                return false;

            found = hwnd;
            return true;
        }
    }
}
