using System;
using System.Windows;
using System.Windows.Threading;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    /// <summary>
    /// One pending delayed action per element, kept in the attached property its class gives.
    /// Starting it again first stops the one pending.
    /// </summary>
    internal static class DelayTimer
    {
        public static DependencyProperty Register(Type ownerType)
        {
            return DependencyProperty.RegisterAttached("DelayTimer", typeof(DispatcherTimer), ownerType);
        }

        public static void Start(DependencyObject element, DependencyProperty timerProperty, int delayMs, Action elapsed)
        {
            Stop(element, timerProperty);

            var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(delayMs) };
            timer.Tick += (sender, e) =>
            {
                timer.Stop();
                elapsed();
            };
            element.SetValue(timerProperty, timer);
            timer.Start();
        }

        public static void Stop(DependencyObject element, DependencyProperty timerProperty)
        {
            ((DispatcherTimer)element.GetValue(timerProperty))?.Stop();
        }
    }
}
