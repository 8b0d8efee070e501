using System;
using System.Windows.Threading;

namespace Common
{
    /// <summary>
    /// Runs work on the UI thread: the Dispatcher the program registered in Workflow.
    /// </summary>
    public static class DispatcherHelper
    {
        private static Dispatcher Dispatcher => Workflow.Get<Dispatcher>() ?? Dispatcher.CurrentDispatcher;

        /// <summary>
        /// On the UI thread the action runs at once and null is returned; from another thread it
        /// is queued and the operation returned (to Wait on).
        /// </summary>
        public static DispatcherOperation InvokeIfNotSTA(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            if (Dispatcher.CheckAccess())
            {
                action();
                return null;
            }
            return Dispatcher.BeginInvoke(action, priority);
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it; the task returned is done by then.
        /// </summary>
        public static System.Threading.Tasks.Task Invoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            Dispatcher.Invoke(action, priority);
            return System.Threading.Tasks.Task.CompletedTask;
        }
    }
}
