using System.Windows;
using Common;
using Common.CompositeEvents;

namespace ZenreVex.Common
{
    /// <summary>
    /// The program's one way out, and what the error handlers know of the state of the run.
    /// </summary>
    public static class ApplicationHelper
    {
        public static bool IsUnhandledExceptionCatched;

        public static bool IsShuttingDown;

        /// <summary>
        /// Tells the program it is closing (ApplicationClosing), then ends the WPF application.
        /// </summary>
        public static void ShutDown()
        {
            IsShuttingDown = true;
            LogSessions.Main.LogMessage("Shutting down");
            Workflow.EventAggregator.GetEvent<ApplicationClosing>().Publish(null);
            Application.Current?.Dispatcher.Invoke(() => Application.Current.Shutdown());
        }
    }
}
