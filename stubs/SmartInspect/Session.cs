// Replaces Gurock.SmartInspect.Session (see SmartInspect.cs): a named part of the log.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Gurock.SmartInspect
{
    public class Session
    {
        private readonly Dictionary<string, long> _counters = new Dictionary<string, long>();

        public Session(SmartInspect parent, string name)
        {
            Parent = parent;
            Name = name;
        }

        public SmartInspect Parent { get; }

        public string Name { get; set; }

        /// <summary>
        /// Whether the log is written at all.
        /// </summary>
        public bool IsOn()
        {
            // This stub checks only the log's Enabled flag; SmartInspect's IsOn also needs the
            // session itself to be active.
            return Parent.Enabled;
        }

        protected void Write(Level level, string text)
        {
            // Every level is written here, because the stub applies no level filter; SmartInspect
            // drops entries below the log's level.
            Parent.Write(this, level, text);
        }

        public void EnterMethod(string methodName)
        {
            Write(Level.Verbose, "Enter: " + methodName);
        }

        public void LeaveMethod(string methodName)
        {
            Write(Level.Verbose, "Leave: " + methodName);
        }

        public void EnterThread(string threadName)
        {
            Write(Level.Verbose, "Enter thread: " + threadName);
        }

        public void LeaveThread(string threadName)
        {
            Write(Level.Verbose, "Leave thread: " + threadName);
        }

        public void LogVerbose(string title)
        {
            Write(Level.Verbose, title);
        }

        public void LogObjectValue(string name, object value)
        {
            Write(Level.Debug, name + " = " + value);
        }

        public void LogCustomContext(string title, LogEntryType type, ViewerContext context)
        {
            Write(Level.Debug, title + Environment.NewLine + context);
        }

        public void LogMessage(string title)
        {
            Write(Level.Message, title);
        }

        public void LogMessage(string title, params object[] args)
        {
            Write(Level.Message, string.Format(title, args));
        }

        public void LogWarning(string title)
        {
            Write(Level.Warning, title);
        }

        public void LogError(string title)
        {
            Write(Level.Error, title);
        }

        public void LogString(string name, string value)
        {
            Write(Level.Debug, name + " = " + value);
        }

        public void LogException(string title, Exception e)
        {
            Write(Level.Error, title + ": " + e);
        }

        public void LogStackTrace(string title, StackTrace stackTrace)
        {
            Write(Level.Debug, title + Environment.NewLine + stackTrace);
        }

        /// <summary>
        /// Adds one to the named counter and logs its new value.
        /// </summary>
        public void IncCounter(string name)
        {
            long value;
            lock (_counters)
            {
                _counters.TryGetValue(name, out value);
                _counters[name] = ++value;
            }

            Write(Level.Debug, name + " = " + value);
        }
    }
}
