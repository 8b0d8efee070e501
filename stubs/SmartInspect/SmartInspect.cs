// Replaces Gurock.SmartInspect, a commercial logging library that is not available here: the
// SmartInspect log (its sessions and the log levels) with the members the program calls. Each
// entry is written as one text line to LogFile while the log is enabled.
using System;
using System.IO;

namespace Gurock.SmartInspect
{
    public enum Level
    {
        Debug,
        Verbose,
        Message,
        Warning,
        Error,
        Fatal
    }

    public class SmartInspect
    {
        private readonly object _writeLock = new object();

        /// <summary>
        /// Nothing is written while this is false.
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// The file the log lines are appended to.
        /// </summary>
        public string LogFile { get; set; }

        internal void Write(Session session, Level level, string text)
        {
            if (!Enabled || LogFile == null)
                return;

            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{System.Threading.Thread.CurrentThread.ManagedThreadId}] {level} {session.Name}: {text}{Environment.NewLine}";
            lock (_writeLock)
                File.AppendAllText(LogFile, line);
        }
    }
}
