/*
 * Manages a local PostgreSQL cluster by running initdb and pg_ctl from the configured bin
 * directory and waiting for each program to exit. A cluster is recognised by its PG_VERSION file,
 * and a running server by the process id in postmaster.pid. The Async forms run the same work on
 * the thread pool. Run throws when a program ends with a non-zero exit code, so a failed step
 * surfaces as an exception.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>
    /// Runs the bundled PostgreSQL server with PostgreSQL's own programs from PgsqlBinDirectory.
    /// </summary>
    public static class PgBundledServerHelper
    {
        public static string PgsqlBinDirectory => ConfigDbServer.I.PgsqlBinDirectory;

        public static bool IsDatabaseCluster(string dataDirectory)
        {
            return File.Exists(Path.Combine(dataDirectory, "PG_VERSION"));
        }

        public static void InitDatabaseCluster(string dataDirectory)
        {
            // Trust authentication lets the postgres user log in without a password; the new
            // cluster's encoding is UTF8.
            Run("initdb", $"-D \"{dataDirectory}\" -U postgres -A trust -E UTF8");
        }

        /// <summary>
        /// Whether a server runs on the directory: the process that its postmaster.pid names is alive.
        /// </summary>
        public static bool IsServerActive(string dataDirectory, Session log)
        {
            var pidFile = Path.Combine(dataDirectory, "postmaster.pid");
            if (!File.Exists(pidFile))
                return false;

            int pid;
            bool isActive;
            // The sharing flags let the server keep writing or deleting the file while it is being
            // read here.
            using (var reader = new StreamReader(new FileStream(pidFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete)))
            {
                // The first line of postmaster.pid holds the server's process id; an empty or
                // non-numeric line counts as inactive and leaves pid 0 for the log line.
                isActive = int.TryParse(reader.ReadLine(), out pid) && IsProcessAlive(pid);
            }

            log?.LogMessage($"Server on {dataDirectory} (pid {pid}) is active: {isActive}");
            return isActive;
        }

        public static Task<bool> IsServerActiveAsync(string dataDirectory, Session log)
        {
            return Task.Run(() => IsServerActive(dataDirectory, log));
        }

        /// <summary>
        /// Starts the server on the directory and waits until it accepts connections.
        /// </summary>
        public static void StartServer(string dataDirectory, int port, string logFile = null)
        {
            var logArgument = "";
            if (logFile != null)
            {
                var logDirectory = Path.GetDirectoryName(logFile);
                if (!string.IsNullOrEmpty(logDirectory))
                    Directory.CreateDirectory(logDirectory);
                logArgument = $" -l \"{logFile}\"";
            }

            // -w makes pg_ctl wait until the server has started before it exits, and -o passes the
            // port option on to the server itself.
            Run("pg_ctl", $"start -w -D \"{dataDirectory}\" -o \"-p {port}\"{logArgument}");
        }

        public static Task StartServerAsync(string dataDirectory, int port, string logFile)
        {
            return Task.Run(() => StartServer(dataDirectory, port, logFile));
        }

        private static bool IsProcessAlive(int pid)
        {
            try
            {
                // GetProcessById throws ArgumentException when no process has that id, which
                // counts as not alive.
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        private static void Run(string program, string arguments)
        {
            var startInfo = new ProcessStartInfo(Path.Combine(PgsqlBinDirectory, program), arguments)
            {
                UseShellExecute = false,
                CreateNoWindow = true
            };
            using (var process = Process.Start(startInfo))
            {
                // Blocks until the program ends; a non-zero exit code becomes an
                // InvalidOperationException that carries the full command line.
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new InvalidOperationException($"{program} {arguments} exited with code {process.ExitCode}");
            }
        }
    }
}
