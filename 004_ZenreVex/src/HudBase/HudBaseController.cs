// Stand-in for the HUD overlay host: the program's overlay over a poker client's table window
// (a Win32 window hosting WPF through HwndSource) is a host this source does not hold. This plain
// version opens a borderless, see-through HwndSource owned by the table window, showing the HUD's
// grid over the given area, and reports the table window being moved, resized or closed by
// looking at it on a timer.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using Common;

namespace HudBase
{
    public class HudBaseController
    {
        private const int WS_POPUP = unchecked((int)0x80000000);
        private const int WS_VISIBLE = 0x10000000;
        private const int WS_EX_TOOLWINDOW = 0x80;
        private const int WS_EX_TOPMOST = 0x8;
        private const int GWL_HWNDPARENT = -8;

        [DllImport("user32.dll")]
        private static extern bool IsWindow(IntPtr hwnd);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr")]
        private static extern IntPtr SetWindowLongPtr(IntPtr hwnd, int index, IntPtr value);

        public event Action<IntPtr> WindowMoved;
        public event Action<IntPtr> WindowSizeChanged;
        public event Action<IntPtr> WindowClosed;

        private readonly Dictionary<IntPtr, Rect> _watchedTables = new Dictionary<IntPtr, Rect>();
        private DispatcherTimer _timer;

        /// <summary>
        /// Opens the overlay window over area (screen units) and starts watching the table window.
        /// </summary>
        public HwndSource ShowHudBaseOnWindow(IntPtr tableHwnd, Grid grid, Rect area, double gapX, double gapY, bool isTopmost)
        {
            var parameters = new HwndSourceParameters("HUD")
            {
                WindowStyle = WS_POPUP | WS_VISIBLE,
                ExtendedWindowStyle = WS_EX_TOOLWINDOW | (isTopmost ? WS_EX_TOPMOST : 0),
                UsesPerPixelOpacity = true,
                PositionX = (int)area.Left,
                PositionY = (int)area.Top,
                Width = (int)area.Width,
                Height = (int)area.Height
            };

            var source = new HwndSource(parameters) { RootVisual = grid };
            // Owned by the table window, the overlay stays above it and goes with it.
            SetWindowLongPtr(source.Handle, GWL_HWNDPARENT, tableHwnd);

            _watchedTables[tableHwnd] = WinApiHelper.GetClientArea(tableHwnd) ?? Rect.Empty;
            if (_timer == null)
            {
                _timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
                _timer.Tick += (s, e) => CheckTables();
                _timer.Start();
            }

            return source;
        }

        private void CheckTables()
        {
            foreach (var tableHwnd in new List<IntPtr>(_watchedTables.Keys))
            {
                var previous = _watchedTables[tableHwnd];
                var current = IsWindow(tableHwnd) ? WinApiHelper.GetClientArea(tableHwnd) : null;
                if (current == null)
                {
                    _watchedTables.Remove(tableHwnd);
                    WindowClosed?.Invoke(tableHwnd);
                    continue;
                }

                _watchedTables[tableHwnd] = current.Value;
                if (current.Value.Size != previous.Size)
                    WindowSizeChanged?.Invoke(tableHwnd);
                else if (current.Value.Location != previous.Location)
                    WindowMoved?.Invoke(tableHwnd);
            }
        }
    }
}
