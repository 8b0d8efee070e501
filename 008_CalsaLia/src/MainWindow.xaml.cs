using System;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Telemetry;

namespace CalsaLia
{
    public partial class MainWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reports the window shown and how long the loading took (the loader's clock).
        /// </summary>
        private void OnLoaded(object sender, EventArgs e)
        {
            Telemetric.TrackEvent(TeleEvents.MainWindowLoaded, TeleMetrics.ApplicationLoadingTimeSec, Loader.LoadingClock?.Elapsed.TotalSeconds ?? 0);
        }

        /// <summary>
        /// The program shuts down explicitly (App), so closing the main window ends it here.
        /// </summary>
        private void OnClosed(object sender, EventArgs e)
        {
            ApplicationHelper.ShutDown();
        }
    }
}
