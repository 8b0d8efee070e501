using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Opens the popup of an element once the mouse has rested on it for the delay, and closes it
    /// when the mouse has left both the element and the popup. A popup opened from inside another
    /// is owned by it, so the outer one stays open while the inner one is.
    /// </summary>
    public class PopupTreeController
    {
        private readonly FrameworkElement _element;
        private readonly Func<PopupWindow> _createPopup;
        private readonly DispatcherTimer _openTimer;
        private PopupWindow _popup;

        public PopupTreeController(FrameworkElement element, Func<PopupWindow> createPopup, int delayMs)
        {
            _element = element;
            _createPopup = createPopup;
            _openTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(Math.Max(1, delayMs)) };
            _openTimer.Tick += OnOpenTimerTick;

            element.MouseEnter += OnElementMouseEnter;
            element.MouseLeave += OnMouseLeave;
        }

        private void OnElementMouseEnter(object sender, MouseEventArgs e)
        {
            if (_popup == null)
                _openTimer.Start();
        }

        private void OnOpenTimerTick(object sender, EventArgs e)
        {
            _openTimer.Stop();
            if (_popup != null || !_element.IsMouseOver)
                return;

            // The factory answers null when popups are off at the moment.
            _popup = _createPopup();
            if (_popup == null)
                return;

            var owner = Window.GetWindow(_element);
            if (owner is PopupWindow && owner.IsVisible)
                _popup.Owner = owner;

            var mouse = _element.PointToScreen(Mouse.GetPosition(_element));
            _popup.WindowStartupLocation = WindowStartupLocation.Manual;
            _popup.Left = mouse.X + 10;
            _popup.Top = mouse.Y + 10;
            _popup.MouseLeave += OnMouseLeave;
            _popup.Closed += (s, args) => _popup = null;
            _popup.Show();
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            _openTimer.Stop();

            // Checked once the mouse has settled, as it may be on its way from the element to the
            // popup.
            _element.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(CloseIfLeft));
        }

        private void CloseIfLeft()
        {
            if (_popup == null || _element.IsMouseOver || _popup.IsMouseOver || _popup.OwnedWindows.Count > 0)
                return;

            _popup.Close();
        }
    }
}
