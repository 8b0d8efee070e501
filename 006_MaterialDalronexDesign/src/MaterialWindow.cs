/*
 * Custom-chrome WPF window whose templated title bar, buttons, resize edges and navigation drawer
 * are wired to window behaviour once the template is applied. OnInitialized subscribes the
 * handlers. The HwndSource stored when the native window is created is later used by ResizeWindow
 * to start native edge sizing through WM_SYSCOMMAND. OnApplyTemplate fetches the named template
 * parts, attaches click, drag and resize handlers, and hooks the message loop. The hook answers
 * WM_GETMINMAXINFO so that a maximized window fills the nearest monitor's work area, enlarged by
 * ShadowMargin on every side.
 */
using MaterialDalronexDesign.Controls;
using System;
using System.Windows;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Windows.Shapes;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace MaterialDalronexDesign
{
    public class MaterialWindow : Window
    {
        public static double ShadowMarginShift = 10;
        /// <summary>
        /// Default for TitleMinHeightProperty: 30 device-independent units unless a style or caller
        /// overrides it.
        /// </summary>
        public const double TitleMinHeightDefault = 30;

        /// <summary>
        /// When set, CloseButton_Click invokes this callback instead of calling Close, so the
        /// callback must close the window itself if it wants that.
        /// </summary>
        public static readonly DependencyProperty OnCloseButtonClickProperty = DependencyProperty.Register("OnCloseButtonClick", typeof(Action), typeof(MaterialWindow), new PropertyMetadata());
        /// <summary>
        /// Read only inside OnApplyTemplate, so changing it after the template is applied neither
        /// attaches nor detaches the title-area drag handler.
        /// </summary>
        public static readonly DependencyProperty CanMoveProperty = DependencyProperty.Register("CanMove", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));
        /// <summary>
        /// Like CanMove, read once in OnApplyTemplate to decide whether the resize rectangles get
        /// handlers.
        /// </summary>
        public static readonly DependencyProperty CanResizeProperty = DependencyProperty.Register("CanResize", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));
        /// <summary>
        /// Consulted only by the title-area double click here; MaximizeButton_Click toggles the
        /// state without reading it.
        /// </summary>
        public static readonly DependencyProperty IsMaximizeAllowedProperty = DependencyProperty.Register("IsMaximizeAllowed", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));
        public static readonly DependencyProperty IsMinimizeAllowedProperty = DependencyProperty.Register("IsMinimizeAllowed", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty TitleBackgroundBrushProperty = DependencyProperty.Register("TitleBackgroundBrush", typeof(Brush), typeof(MaterialWindow), new PropertyMetadata());
        public static readonly DependencyProperty TitleHoveredElementsBackgroundBrushProperty = DependencyProperty.Register("TitleHoveredElementsBackgroundBrush", typeof(Brush), typeof(MaterialWindow), new PropertyMetadata());
        public static readonly DependencyProperty TitleMinHeightProperty = DependencyProperty.Register("TitleMinHeight", typeof(double), typeof(MaterialWindow), new PropertyMetadata(TitleMinHeightDefault));
        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register("Header", typeof(object), typeof(MaterialWindow), new PropertyMetadata());
        public static readonly DependencyProperty TitleContentProperty = DependencyProperty.Register("TitleContent", typeof(FrameworkElement), typeof(MaterialWindow), new PropertyMetadata());
        /// <summary>
        /// Default (9,12,12,18) is left, top, right, bottom. WmGetMinMaxInfo truncates each side to
        /// int and extends the maximized bounds by it.
        /// </summary>
        public static readonly DependencyProperty ShadowMarginProperty = DependencyProperty.Register("ShadowMargin", typeof(Thickness), typeof(MaterialWindow), new PropertyMetadata(new Thickness(9,12,12,18)));
        public static readonly DependencyProperty NavigationMenuContentProperty = DependencyProperty.Register("NavigationMenuContent", typeof(FrameworkElement), typeof(MaterialWindow), new PropertyMetadata());

        /// <summary>
        /// Assigned in OnApplyTemplate and dereferenced by Window_PreviewMouseDown on every mouse
        /// press in the window.
        /// </summary>
        private Drawer drawer;
        private ToggleButton navigationToggleButton;
        /// <summary>
        /// Captured in SourceInitialized; ResizeWindow sends its sizing command to this handle.
        /// </summary>
        private HwndSource hWnd_src;

        private const int MonitorDefaultToNull = 0;
        private const int MonitorDefaultToPrimary = 1;
        private const int MonitorDefaultToNearest = 2;

        public Action OnCloseButtonClick { get => (Action)GetValue(OnCloseButtonClickProperty); set => SetValue(OnCloseButtonClickProperty, value); }
        public bool CanMove { get => (bool)GetValue(CanMoveProperty); set => SetValue(CanMoveProperty, value); }
        public bool CanResize { get => (bool)GetValue(CanResizeProperty); set => SetValue(CanResizeProperty, value); }
        public bool IsMaximizeAllowed { get => (bool)GetValue(IsMaximizeAllowedProperty); set => SetValue(IsMaximizeAllowedProperty, value); }
        public bool IsMinimizeAllowed { get => (bool)GetValue(IsMinimizeAllowedProperty); set => SetValue(IsMinimizeAllowedProperty, value); }

        public Brush TitleBackgroundBrush { get => (Brush)GetValue(TitleBackgroundBrushProperty); set => SetValue(TitleBackgroundBrushProperty, value); }
        public Brush TitleHoveredElementsBackgroundBrush { get => (Brush)GetValue(TitleHoveredElementsBackgroundBrushProperty); set => SetValue(TitleHoveredElementsBackgroundBrushProperty, value); }
        public double TitleMinHeight { get => (double)GetValue(TitleMinHeightProperty); set => SetValue(TitleMinHeightProperty, value); }
        public object Header { get => GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }
        public FrameworkElement TitleContent { get => (FrameworkElement)GetValue(TitleContentProperty); set => SetValue(TitleContentProperty, value); }
        public Thickness ShadowMargin { get => (Thickness)GetValue(ShadowMarginProperty); set => SetValue(ShadowMarginProperty, value); }
        public FrameworkElement NavigationMenuContent { get => (FrameworkElement)GetValue(NavigationMenuContentProperty); set => SetValue(NavigationMenuContentProperty, value); }

        /// <summary>
        /// Each of these re-runs GetTemplateChild on every access and yields null when the template
        /// has no such part. The direct casts throw if a part of that name has a different type,
        /// while resizeGrid uses "as" and gives null instead.
        /// </summary>
        private Button closeButton { get => (Button)GetTemplateChild("PART_CloseButton"); }
        private Button minimizeButton { get => (Button)GetTemplateChild("PART_MinimizeButton"); }
        private Button maximizeButton { get => (Button)GetTemplateChild("PART_MaximizeButton"); }
        private FrameworkElement titleArea { get => (FrameworkElement)GetTemplateChild("PART_DraggingArea"); }

        private Grid resizeGrid { get => GetTemplateChild("PART_ResizeGrid") as Grid; }

        static MaterialWindow()
        {
            // Makes the default style keyed on MaterialWindow apply, so the PART_ elements this
            // class looks up come from that style's template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialWindow), new FrameworkPropertyMetadata(typeof(MaterialWindow)));
        }

        protected override void OnInitialized(EventArgs e)
        {
            // These subscriptions are made before base initialization and stay for the window's
            // lifetime.
            this.SourceInitialized += MaterialWindow_SourceInitialized;
            this.PreviewMouseDown += Window_PreviewMouseDown;
            this.PreviewMouseMove += OnPreviewMouseMove;
            base.OnInitialized(e);
        }

        private void MaterialWindow_SourceInitialized(object sender, EventArgs e)
        {
            // SourceInitialized fires once the native window handle exists, so FromVisual can
            // return this window's HwndSource here.
            hWnd_src = (HwndSource)HwndSource.FromVisual(this);
        }

        public override void OnApplyTemplate()
        {
            drawer = (Drawer)GetTemplateChild("PART_NavigationDrawer");
            navigationToggleButton = (ToggleButton)GetTemplateChild("PART_NavigationToggleButton");
            // Routes this window's native messages through WindowProc, which is how the
            // WM_GETMINMAXINFO adjustment takes effect.
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            source.AddHook(new HwndSourceHook(WindowProc));

            base.OnApplyTemplate();
            if (closeButton != null)
                closeButton.Click += CloseButton_Click;
            if (maximizeButton != null)
                maximizeButton.Click += MaximizeButton_Click;
            if (minimizeButton != null)
                minimizeButton.Click += MinimizeButton_Click;
            // The drag handler is attached only if a PART_DraggingArea exists and CanMove is true
            // at this moment.
            if (titleArea != null && CanMove)
                titleArea.PreviewMouseLeftButtonDown += TitleArea_PreviewMouseLeftButtonDown;
            if (resizeGrid != null && CanResize)
            {
                // Only Rectangle children are wired; their Name values ("left", "topRight" and so
                // on) select the sizing direction in the two handlers below.
                foreach (var child in resizeGrid.Children)
                {
                    var r = child as Rectangle;
                    if (r == null)
                        continue;
                    r.PreviewMouseDown += ResizeRectangle_PreviewMouseDown;
                    r.MouseMove += ResizeRectangle_MouseMove;
                }
            }
        }

        private void Window_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any press in the window closes an open drawer unless it lands on the toggle button.
            // A null hit test means the point is outside the toggle, which is left alone so its
            // own click isn't undone here.
            if (drawer.IsOpened && VisualTreeHelper.HitTest(navigationToggleButton, Mouse.GetPosition(navigationToggleButton)) == null)
            {
                drawer.IsOpened = false;
            }
        }

        protected void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // PreviewMouseMove tunnels from the window before MouseMove bubbles from a resize
            // rectangle. The arrow is therefore reset first, and a rectangle under the pointer
            // then replaces it with a sizing cursor.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
                this.Cursor = Cursors.Arrow;
        }

        protected void ResizeRectangle_MouseMove(object sender, MouseEventArgs e)
        {
            // Names outside the eight handled cases leave the cursor as it is.
            string name = (sender as Rectangle).Name;
            switch (name)
            {
                case "left":
                case "right":
                    this.Cursor = Cursors.SizeWE;
                    break;
                case "top":
                case "bottom":
                    this.Cursor = Cursors.SizeNS;
                    break;
                case "topLeft":
                case "bottomRight":
                    this.Cursor = Cursors.SizeNWSE;
                    break;
                case "topRight":
                case "bottomLeft":
                    this.Cursor = Cursors.SizeNESW;
                    break;
            }
        }

        protected void ResizeRectangle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same name-to-direction mapping as the cursor handler, plus starting the native
            // sizing loop.
            string name = (sender as Rectangle).Name;

            switch (name)
            {
                case "top":
                    this.Cursor = Cursors.SizeNS;
                    ResizeWindow(ResizeDirection.Top);
                    break;
                case "bottom":
                    this.Cursor = Cursors.SizeNS;
                    ResizeWindow(ResizeDirection.Bottom);
                    break;
                case "left":
                    this.Cursor = Cursors.SizeWE;
                    ResizeWindow(ResizeDirection.Left);
                    break;
                case "right":
                    this.Cursor = Cursors.SizeWE;
                    ResizeWindow(ResizeDirection.Right);
                    break;
                case "topLeft":
                    this.Cursor = Cursors.SizeNWSE;
                    ResizeWindow(ResizeDirection.TopLeft);
                    break;
                case "topRight":
                    this.Cursor = Cursors.SizeNESW;
                    ResizeWindow(ResizeDirection.TopRight);
                    break;
                case "bottomLeft":
                    this.Cursor = Cursors.SizeNESW;
                    ResizeWindow(ResizeDirection.BottomLeft);
                    break;
                case "bottomRight":
                    this.Cursor = Cursors.SizeNWSE;
                    ResizeWindow(ResizeDirection.BottomRight);
                    break;
            }
        }

        private void ResizeWindow(ResizeDirection direction)
        {
            // Sizing is skipped while maximized. The command is SC_SIZE plus the direction, for
            // example 0xF000 + 8 = 0xF008 for BottomRight. Because SendMessage is synchronous, the
            // call returns once the system sizing loop ends.
            if (WindowState != WindowState.Maximized)
                SendMessage(hWnd_src.Handle, 0x0112 /* WM_SYSCOMMAND */, (IntPtr)(0xF000 /* SC_SIZE */ + (int)direction), IntPtr.Zero);
        }

        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Any state other than Maximized, including Minimized, goes to Maximized.
        /// </summary>
        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
                this.WindowState = WindowState.Normal;
            else
                this.WindowState = WindowState.Maximized;
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Either the callback or Close runs, never both.
            if (OnCloseButtonClick != null)
                OnCloseButtonClick.Invoke();
            else
                this.Close();
        }

        /// <summary>
        /// Only WM_GETMINMAXINFO is marked handled; every other message leaves handled false, so
        /// default processing continues, and the zero return is ignored for those.
        /// </summary>
        private IntPtr WindowProc(
              IntPtr hwnd,
              int msg,
              IntPtr wParam,
              IntPtr lParam,
              ref bool handled)
        {
            switch (msg)
            {
                case 0x0024:/* WM_GETMINMAXINFO */
                    WmGetMinMaxInfo(hwnd, lParam);
                    handled = true;
                    break;
            }

            return (IntPtr.Zero);
        }

        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            NativePoint lMargin, lSize;
            // The native MINMAXINFO is copied into a managed struct, edited, then written back at
            // the end; edits have no effect until that write.
            MinMaxInfo mmi = (MinMaxInfo)Marshal.PtrToStructure(lParam, typeof(MinMaxInfo));

            // Adjust the maximized size and position to fit the work area of the correct monitor
            int MONITOR_DEFAULTTONEAREST = 0x00000002;
            // The nearest monitor is used so that a window straddling screens maximizes on the one
            // that holds most of it.
            IntPtr monitor = MonitorFromWindow(hwnd, (uint)MONITOR_DEFAULTTONEAREST);

            // With no monitor, the struct goes back unchanged and the system defaults stand.
            if (monitor != IntPtr.Zero)
            {
                MonitorInfo monitorInfo = new MonitorInfo();
                // The Size field has to hold the struct's byte size before GetMonitorInfo is
                // called, or the call does not fill the rectangles.
                monitorInfo.Size = Marshal.SizeOf(monitorInfo);
                GetMonitorInfo(monitor, ref monitorInfo);
                NativeRect rcWorkArea = monitorInfo.WorkRect;
                NativeRect rcMonitorArea = monitorInfo.MonitorRect;

                // The position is the work area's offset inside the monitor, minus the shadow
                // margin. Example: monitor (0,0,1920,1080), taskbar at the bottom, so work area
                // (0,0,1920,1040), default margin (9,12,12,18). That gives position (-9,-12) and
                // size (1920+9+12, 1040+12+18) = (1941,1070), so the shadow lies outside the work
                // area.
                lMargin.X = Math.Abs(rcWorkArea.Left - rcMonitorArea.Left) - (int)ShadowMargin.Left;
                lMargin.Y = Math.Abs(rcWorkArea.Top - rcMonitorArea.Top) - (int)ShadowMargin.Top;
                lSize.X = Math.Abs(rcWorkArea.Right - rcWorkArea.Left) + (int)ShadowMargin.Left + (int)ShadowMargin.Right;
                lSize.Y = Math.Abs(rcWorkArea.Bottom - rcWorkArea.Top) + (int)ShadowMargin.Top + (int)ShadowMargin.Bottom;

                mmi.MaxPosition.X = lMargin.X;
                mmi.MaxPosition.Y = lMargin.Y;

                mmi.MaxSize.X = lSize.X;
                mmi.MaxSize.Y = lSize.Y;

                // The minimum tracking size comes from MinWidth and MinHeight truncated to int,
                // and is set only when a monitor was found.
                mmi.MinTrackSize.X = (int)MinWidth;
                mmi.MinTrackSize.Y = (int)MinHeight;
            }

            // fDeleteOld is true; MinMaxInfo holds only ints, so there is nothing to release.
            Marshal.StructureToPtr(mmi, lParam, true);
        }

        // Point aka POINTAPI
        [StructLayout(LayoutKind.Sequential)]
        private struct NativePoint
        {
            /// <summary>
            /// x coordinate of point.
            /// </summary>
            public int X;

            /// <summary>
            /// y coordinate of point.
            /// </summary>
            public int Y;

            public NativePoint(int x, int y)
            {
                this.X = x;
                this.Y = y;
            }
        }


        // RECT aka RECTAPI
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect
        {
            public int Left;

            public int Top;

            public int Right;

            public int Bottom;

            public NativeRect(int left, int top, int right, int bottom)
            {
                this.Left = left;
                this.Top = top;
                this.Right = right;
                this.Bottom = bottom;
            }
        }

        /// <summary>
        /// The values 1 to 8 follow the Win32 WMSZ_ edge numbering, which ResizeWindow adds to
        /// SC_SIZE.
        /// </summary>
        private enum ResizeDirection
        {
            Left = 1,
            Right = 2,
            Top = 3,
            TopLeft = 4,
            TopRight = 5,
            Bottom = 6,
            BottomLeft = 7,
            BottomRight = 8,
        }

        /// <summary>
        /// Sequential layout with fields in MINMAXINFO order (reserved, max size, max position, min
        /// track, max track) so PtrToStructure maps each field to the native memory correctly.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MinMaxInfo
        {
            public NativePoint ReservedPoint;
            public NativePoint MaxSize;
            public NativePoint MaxPosition;
            public NativePoint MinTrackSize;
            public NativePoint MaxTrackSize;
        };

        /// <summary>
        /// Mirrors MONITORINFO: byte size, full monitor rectangle, work area excluding taskbars,
        /// then flags.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct MonitorInfo
        {
            public int Size;
            public NativeRect MonitorRect;
            public NativeRect WorkRect;
            public uint Flags;
        };

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MonitorInfo lpmi);

        private void TitleArea_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A double click toggles between Normal and Maximized, where maximizing is allowed;
            // from Minimized it would go to Normal.
            if (e.ClickCount == 2 && (IsMaximizeAllowed || WindowState != WindowState.Normal))
            {
                WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
            }
            // DragMove requires the left button to be down and blocks until it is released. It
            // also runs after a double click has just changed the state, and any exception it
            // throws is ignored here.
            try
            {
                DragMove();
            }
            catch(Exception exc)
            {
            }
        }
    }
}
