/*
 * Puts a WPF HUD in its own window over an external table window and keeps it aligned with that
 * table. Create turns the logical model into a visual tree inside a grid, has HudBaseController
 * host the grid over the table's client area, sizes it, and subscribes to the controller's move,
 * resize and close events, so HudBaseController must be assigned before Create. Every size or
 * position step re-reads the table's client area by TableHwnd, shifts it for replayer windows, and
 * scales it through HudScaleHelper. OnNewHandReceived rebuilds the tree and OnHandUpdate refreshes
 * it in place; both do nothing unless a window was created, and Dispose clears that state.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Entities;
using ZenreVex.Hud.Helpers;
using HandEvaluator;
using HudBase;
using MaterialDalronexDesign;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

namespace ZenreVex.Hud

{
    /// <summary>
    /// Класс в котором создается все, что нужно для хаба: вьюшка и окно хаба над столом
    /// </summary>
    public class TableHudViewManager : IDisposable
    {
        /// <summary>
        /// Assigned in Create, so logging in the other methods needs Create to have run first.
        /// </summary>
        private SessionAdvanced log;
        /// <summary>
        /// Root element of the current visual tree; replaced on each new hand.
        /// </summary>
        private FrameworkElement hudView;
        public IntPtr TableHwnd;

        /// <summary>
        /// Latest hand data; its HandSource decides whether the replayer correction applies.
        /// </summary>
        private HudData hudData;
        private HudViewLogical hudViewLogical;
        /// <summary>
        /// Window hosting the grid over the table; disposed and nulled in Dispose.
        /// </summary>
        public HwndSource HwndSource;
        /// <summary>
        /// True only when the host window came back with a non-zero handle; both update methods
        /// return at once while it is false.
        /// </summary>
        public bool IsHudCreated;
        /// <summary>
        /// Container whose size and scale transform SetHudViewSize sets; the view sits inside it.
        /// </summary>
        private Grid grid;
        /// <summary>
        /// Must be set by the caller before Create, which uses it to show the window and to
        /// subscribe to table events.
        /// </summary>
        public HudBaseController HudBaseController;

        /// <summary>
        /// Создает всю логику хаба и собственно вьюшку.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Create(HudViewLogical hudViewLogical, HudData hudData, SessionAdvanced log)
        {
            Stopwatch createSw = Stopwatch.StartNew();
            // Logs through the parameter, since this.log is only assigned below.
            log.EnterMethod($"TableHudView.ctstr, gamenumber={hudData.Hand.GameNumber}{(hudData.DynamicMessage != null ? $", #{hudData.DynamicMessage.IndexOverall}" : "")}");

            if (hudViewLogical == null)
                throw new ArgumentNullException("hudViewLogical");
            if (hudData == null)
                throw new ArgumentNullException("hudData");
            // A zero handle is refused because every area lookup queries the table by this handle.
            if (hudData.TableHwnd == IntPtr.Zero)
                throw new ArgumentNullException("TableHwnd");

            this.log = log;
            this.TableHwnd = hudData.TableHwnd;
            this.hudData = hudData;
            this.hudViewLogical = hudViewLogical;

            grid = new Grid();
            // No parent is passed here, so the view is added to the grid by hand on the next line.
            hudView = ManualTreeHelper.BuildVisualTree(null, hudViewLogical, null);
            grid.Children.Add(hudView);

            hudView.HorizontalAlignment = HorizontalAlignment.Stretch;
            hudView.VerticalAlignment = VerticalAlignment.Stretch;

            // A null area means the table's client area could not be read; Create then returns
            // with no window, no subscriptions and IsHudCreated left false.
            var area = GetHudTableArea();
            if (area == null)
                return;
            // create Window of Hud

            HwndSource = HudBaseController.ShowHudBaseOnWindow(hudData.TableHwnd, grid, area.Area, area.ScaledGapX, area.ScaledGapY, false);
            if (HwndSource != null && HwndSource.Handle != IntPtr.Zero)
            {
                IsHudCreated = true;
            }

            // set size of Hud by the size of table window
            SetHudViewSize();
            // The handlers compare the handle each event carries with TableHwnd, so events for
            // other tables are ignored.
            HudBaseController.WindowMoved += OnTableWindowMoved;
            HudBaseController.WindowSizeChanged += OnTableWindowSizeChanged;

            HudBaseController.WindowClosed += OnTableWindowClosed;

            createSw.Stop();
            this.log.LeaveMethod(String.Format("TableHudView.ctstr, {0}ms", createSw.ElapsedMilliseconds));
        }

        /// <summary>
        /// Called when new CalsaLia object received. Fully re-builds HUD.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnNewHandReceived(HudViewLogical hudViewLogical, HudData hudData, Func<bool> toCancelHudUpdate)
        {
            if (!IsHudCreated)
                return;
            Stopwatch sw = Stopwatch.StartNew();
            log.EnterMethod($"TableHudView.OnNewHandReceived, gamenumber={hudData.Hand.GameNumber}");
            LogSessions.Main.IncCounter("OnNewHandReceived");

            try
            {
                // The old view is taken out first; the rebuild below gets the grid as parent
                // instead of being added by hand as in Create.
                grid.Children.Remove(hudView);

                this.hudData = hudData;
                this.hudViewLogical = hudViewLogical;

                hudView = ManualTreeHelper.BuildVisualTree(grid, hudViewLogical, toCancelHudUpdate);

                // Called without updateMargins, so the logical model is not told the table size
                // here.
                SetHudViewSize();
            }
            catch (Exception ex)
            {
                this.log.LogException($"in TableHudView.OnNewHandReceived, tableHwnd={hudData.TableHwnd}, gamenumber={hudData.Hand.GameType}", ex);
            }
            sw.Stop();
            log.LeaveMethod($"TableHudView.OnNewHandReceived, {sw.ElapsedMilliseconds}ms");
        }

        /// <summary>
        /// Called when received a CalsaLiaModule update
        /// </summary>
        /// <param name="toCancelHudUpdate"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnHandUpdate(Func<bool> toCancelHudUpdate)
        {
            if (!IsHudCreated)
                return;
            Stopwatch sw = Stopwatch.StartNew();
            log.EnterMethod($"TableHudView.OnHandUpdate, gameNumber={this.hudData.Hand.GameNumber}");
            LogSessions.Main.IncCounter("OnHandUpdate");

            try
            {
                // Refreshes the existing tree from the stored logical model rather than rebuilding
                // it; the cancel callback is passed on to the helper.
                ManualTreeHelper.UpdateVisualTree(hudViewLogical, toCancelHudUpdate);
            }
            catch (Exception ex)
            {
                this.log.LogException($"in TableHudView.OnHandUpdate, tableHwnd={this.TableHwnd}, gamenumber={this.hudData.Hand.GameNumber}", ex);
            }
            sw.Stop();
            log.LeaveMethod($"TableHudView.OnHandUpdate, {sw.ElapsedMilliseconds}ms");
        }

        /// <summary>
        /// Gets ajusted and prescaled area of HUD.
        /// </summary>
        /// <returns>area</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HudTableArea GetHudTableArea()
        {
            // Returns null when the client area can't be read, which Create treats as a reason to
            // show nothing.
            Rect? tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);
            if (!tableWindowArea.HasValue)
                return null;

            if (hudData.HandSource == HandSources.Replayer)
            {
                tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value, hudData.ReplayerViewModel.CurrentHand.ReplayerSize);
            }

            HudTableArea area = HudScaleHelper.GetHudTableArea(tableWindowArea.Value);
            return area;
        }

        /// <summary>
        /// Set size of hud to size of table window. 
        /// </summary>
        /// <param name="updateMargins">whether hud layout must be notified of the new table size</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetHudViewSize(bool updateMargins = false)
        {
            try
            {
                Rect? tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);
                log.LogObjectValue("tableWindowArea", tableWindowArea);
                if (!tableWindowArea.HasValue)
                    return;

                if (hudData.HandSource == HandSources.Replayer)
                {
                    tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value, hudData.ReplayerViewModel.CurrentHand.ReplayerSize);
                }

                HudTableArea area = HudScaleHelper.GetHudTableArea(tableWindowArea.Value);

                // The grid is laid out at the prescaled size and the ScaleTransform enlarges it,
                // e.g. 800x600 with scale 1.5 takes 1200x900 on screen.
                grid.Width = area.PrescaledArea.Width;
                grid.Height = area.PrescaledArea.Height;
                grid.LayoutTransform = new ScaleTransform(area.ScaleX, area.ScaleY);

                // The size is set before the host window is moved to the same freshly read area.
                MoveHudView();

                // True only via UpdateHudViewSize, that is, after a table resize.
                if (updateMargins)
                    hudViewLogical.OnTableSizeChanged(area);

            }
            catch (Exception ex)
            {
                log.LogExceptionUnique("in TableHudController.SetHudViewSize", ex, logLevel: Level.Warning);
            }
        }

        /// <summary>
        /// Moves and resizes the host window to the table's current HUD area. The area is in
        /// device-independent units; each value is truncated to int and converted to device pixels
        /// before the move.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MoveHudView()
        {
            try
            {
                Rect? tableWindowArea = WinApiHelper.GetClientArea(TableHwnd);
                if (!tableWindowArea.HasValue)
                    return;

                if (hudData.HandSource == HandSources.Replayer)
                {
                    tableWindowArea = CorrectClientAreaForReplayer(tableWindowArea.Value, hudData.ReplayerViewModel.CurrentHand.ReplayerSize);
                }

                HudTableArea area = HudScaleHelper.GetHudTableArea(tableWindowArea.Value);

                WinApiHelper.MoveWindow(
                    HwndSource.Handle,
                    ((int)area.Area.Left).FromDpiPixelsToPixels(),
                    ((int)area.Area.Top).FromDpiPixelsToPixels(),
                    ((int)area.Area.Width).FromDpiPixelsToPixels(),
                    ((int)area.Area.Height).FromDpiPixelsToPixels(), true);
            }
            catch (Exception ex)
            {
                log?.LogExceptionUnique("in TableHudController.SetHudViewSize", ex, logLevel: Level.Warning);
            }
        }

        /// <summary>
        /// Derives the HUD area for a replayer: the origin is shifted right by
        /// MaterialWindow.ShadowMarginShift and down by that shift plus 30, and the size is taken
        /// from the replayer's HUD size instead of the client area. With shift s and client origin
        /// (100, 200), the result starts at (100+s, 230+s).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect CorrectClientAreaForReplayer(Rect replayerClientArea, Size replayerHudSize)
        {
            return new Rect(replayerClientArea.Left + MaterialWindow.ShadowMarginShift, 
                replayerClientArea.Top + MaterialWindow.ShadowMarginShift + 30, replayerHudSize.Width, replayerHudSize.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTableWindowMoved(IntPtr tableHwnd)
        {
            if (tableHwnd == TableHwnd) 
            {
                log.LogVerbose($"Table {tableHwnd} moved");
                // A move only repositions the host window, so the layout and the logical model are
                // left alone.
                DispatcherHelper.InvokeIfNotSTA(MoveHudView, DispatcherPriority.Normal);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTableWindowSizeChanged(IntPtr tableHwnd)
        {
            if (tableHwnd == TableHwnd) 
            {
                log.LogVerbose($"Table {tableHwnd} resized");
                // A resize goes through UpdateHudViewSize so that the logical model is told the
                // new table size.
                DispatcherHelper.InvokeIfNotSTA(UpdateHudViewSize, DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Only unsubscribes this instance's handlers; the host window stays until Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnTableWindowClosed(IntPtr tableHwnd)
        {
            if (tableHwnd == TableHwnd) 
            {
                log.LogVerbose($"Table {tableHwnd} closed");
                if (HudBaseController != null)
                {
                    HudBaseController.WindowSizeChanged -= this.OnTableWindowSizeChanged;
                    HudBaseController.WindowMoved -= this.OnTableWindowMoved;
                    HudBaseController.WindowClosed -= this.OnTableWindowClosed;
                }
            }
        }

        /// <summary>
        /// Освобождает все поля, связанные с логикой. После вызова Dispose View является неиспользуемым.
        /// Не освобождает созданные вьюшки
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            this.hudData = null;
            // With IsHudCreated false, later hand updates return at once.
            IsHudCreated = false;

            if (HwndSource != null) 
            {
                HwndSource.Dispose();
                // Nulling it makes a repeated Dispose skip the window.
                HwndSource = null;
            }

            hudView = null;
            hudViewLogical = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateHudViewSize()
        {
            this.SetHudViewSize(true);
        }
    }
}
