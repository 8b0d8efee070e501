using System.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    /// <summary>
    /// The program's log and its sessions. Nothing is written until Enable is called.
    /// </summary>
    public static class LogSessions
    {
        private static readonly SmartInspect Si = new SmartInspect();
        private static readonly Dictionary<string, SessionAdvanced> Sessions = new Dictionary<string, SessionAdvanced>();

        public static readonly SessionAdvanced Main = GetSession("Main");
        public static readonly SessionAdvanced Database = GetSession("Database");
        public static readonly SessionAdvanced Hud = GetSession("Hud");
        public static readonly SessionAdvanced RangeResearch = GetSession("RangeResearch");
        public static readonly SessionAdvanced PokerMaster = GetSession("PokerMaster");
        public static readonly SessionAdvanced Import = GetSession("Import");
        public static readonly SessionAdvanced Config = GetSession("Config");
        public static readonly SessionAdvanced UserActions = GetSession("UserActions");
        public static readonly SessionAdvanced Editor = GetSession("Editor");

        /// <summary>
        /// Starts writing to a new file in the Logs folder of the working directory.
        /// </summary>
        public static void Enable()
        {
            if (Si.Enabled)
                return;

            var directory = Path.Combine(Environment.CurrentDirectory, "Logs");
            Directory.CreateDirectory(directory);
            Si.LogFile = Path.Combine(directory, $"log_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.txt");
            Si.Enabled = true;
        }

        public static void OnStart()
        {
            Main.LogMessage("Started {0} on {1}", AppDomain.CurrentDomain.FriendlyName, Environment.OSVersion);
        }

        /// <summary>
        /// The session with this name; it is created on first use.
        /// </summary>
        public static SessionAdvanced GetSession(string name)
        {
            lock (Sessions)
            {
                SessionAdvanced session;
                if (!Sessions.TryGetValue(name, out session))
                    Sessions[name] = session = new SessionAdvanced(Si, name);
                return session;
            }
        }

        public static void RemoveSession(Session session)
        {
            // By the session, not its name: a table's session is renamed after the table.
            lock (Sessions)
                foreach (string name in Sessions.Where(x => x.Value == session).Select(x => x.Key).ToList())
                    Sessions.Remove(name);
        }
    }
}
