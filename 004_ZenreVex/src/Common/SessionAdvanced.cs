using System;
using System.Collections.Generic;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    /// <summary>
    /// A log session with the "unique" helpers: an error logged with the same key (the title when
    /// no key is given) and the same message is written only once.
    /// </summary>
    public class SessionAdvanced : Session, CalsaLia.PokerMasterCore.ILoggerPM
    {
        private readonly HashSet<string> _loggedOnce = new HashSet<string>();

        public SessionAdvanced(SmartInspect parent, string name) : base(parent, name)
        {
        }

        public void LogException(string title, Exception e, Level level)
        {
            Write(level, title + ": " + e);
        }

        public void LogExceptionUnique(string title, Exception e, string key = null, Level logLevel = Level.Error)
        {
            if (IsFirstTime((key ?? title) + "|" + e?.GetType() + "|" + e?.Message))
                Write(logLevel, title + ": " + e);
        }

        public void LogErrorUnqiue(string title, string key = null, Level logLevel = Level.Error)
        {
            if (IsFirstTime((key ?? title) + "|"))
                Write(logLevel, title);
        }

        private bool IsFirstTime(string entry)
        {
            lock (_loggedOnce)
                return _loggedOnce.Add(entry);
        }
    }
}
