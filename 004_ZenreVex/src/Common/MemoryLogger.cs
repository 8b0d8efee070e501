/*
 * Logs the process's private memory and the managed heap size to the Main session, in whole
 * megabytes, at Start and then every minute.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace ZenreVex.Common
{
    /// <summary>
    /// Logs the memory the program uses, once a minute.
    /// </summary>
    public class MemoryLogger
    {
        private Timer _timer;

        public MemoryLogger Start()
        {
            _timer = new Timer(x => Log(), null, TimeSpan.Zero, TimeSpan.FromMinutes(1));
            return this;
        }

        private static void Log()
        {
            // Integer division truncates: 157,286,400 bytes gives 150 MB.
            using (var process = Process.GetCurrentProcess())
                LogSessions.Main.LogMessage($"Used memory {process.PrivateMemorySize64 / (1024 * 1024)} MB, managed {GC.GetTotalMemory(false) / (1024 * 1024)} MB");
        }
    }
}
