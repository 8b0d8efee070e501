using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Common
{
    /// <summary>
    /// The main log as code below the program's own log sessions reaches it; it writes to the
    /// trace listeners.
    /// </summary>
    public static class Logger
    {
        public static readonly LoggerSession Main = new LoggerSession("Main");
    }

    public class LoggerSession
    {
        private readonly string _name;
        private readonly HashSet<string> _loggedOnce = new HashSet<string>();

        public LoggerSession(string name)
        {
            _name = name;
        }

        public void LogException(string title, Exception e)
        {
            Trace.WriteLine($"{_name}: {title}: {e}");
        }

        /// <summary>
        /// Writes an error only the first time the same key (the title when none is given) comes
        /// with the same message.
        /// </summary>
        public void LogExceptionUnique(string title, Exception e, string key = null)
        {
            lock (_loggedOnce)
            {
                if (!_loggedOnce.Add((key ?? title) + "|" + e?.GetType() + "|" + e?.Message))
                    return;
            }

            LogException(title, e);
        }
    }
}
