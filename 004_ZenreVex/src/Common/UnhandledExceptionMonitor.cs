using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Hands on the exceptions that no code caught on the program's other threads.
    /// </summary>
    public static class UnhandledExceptionMonitor
    {
        public static event Action<Exception> UnhandledException;

        static UnhandledExceptionMonitor()
        {
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => UnhandledException?.Invoke(e.ExceptionObject as Exception);
        }
    }
}
