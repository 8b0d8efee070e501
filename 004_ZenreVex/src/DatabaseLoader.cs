/*
 * Prepares the PostgreSQL database before the application uses it, through either a saved custom
 * server or a bundled server on the configured data directory. LoadAsync tries the custom server
 * first and returns if it connects. Otherwise it clears the custom setting and falls through. The
 * bundled path initialises a cluster if needed, prunes old server logs, and starts the server
 * unless one is already running. A failure on that path shows an error and then a server dialog:
 * the chosen server is saved as the custom server, and cancelling shuts the application down.
 */
using System;
using System.Threading.Tasks;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Properties;
using Common;

namespace ZenreVex
{
    public class DatabaseLoader
    {
        /// <summary>
        /// The observer must be non-null whenever the cluster is initialised or the bundled server
        /// is started, because both call it without a null check.
        /// </summary>
        public static async Task LoadAsync(ILoadStatusObserver observer)
        {
            if (ConfigDbServer.I.IsUsingCustomServer)
            {
                // Connecting and verifying run on a worker thread, and both must succeed;
                // verification is skipped if the connection fails.
                bool isValid = await Task.Factory.StartNew(() =>
                {
                    return DatabaseService.TryConnect() && DatabaseService.VerifyDatabase();
                });

                //check for connection
                if(isValid)
                {
                    LogSessions.Database.LogMessage($"Connection to custom posgres server is successfull");
                    return;
                }
                else
                {
                    LogSessions.Database.LogMessage($"Failed to connect to custom postgres server");
                    // Clearing and saving the flag lets the bundled path below run now, and makes
                    // later calls of this method skip the custom check.
                    ConfigDbServer.I.IsUsingCustomServer = false;
                    ConfigDbServer.I.Save();
                }
            }

            try
            {
                // This calls the private two-argument overload on a worker thread, so the cluster
                // exists before logs are pruned or the server is started.
                await Task.Factory.StartNew(() => CreateDatabaseIfNotExists(ConfigDbServer.I.DataDirectory, observer));
                DatabaseLogFilesHelper.RemoverExpiredLogFiles();

                //start server
                if (await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database))
                {
                    LogSessions.Database.LogWarning("Bundled server is already running. Probably server failed to stop after the last shutdown. Consider installing external PostgreSQL server.");
                }
                else
                {
                    observer.OnStatusChanged("Starting database server...");
                    LogSessions.Database.LogMessage(
                        $"Starting bundled server  on {ConfigDbServer.I.DataDirectory}: {ConfigDbServer.I.ServerConnection.Port}...");
                    await PgBundledServerHelper.StartServerAsync(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.ServerConnection.Port,
                        DatabaseLogFilesHelper.GetLogFileName());

                    LogSessions.Database.LogMessage($"PostgreSQL bundled server successfully started on {ConfigDbServer.I.DataDirectory}");
                }
            }
            catch (Exception e)
            {
                LogSessions.Database.LogException($"Can't start database server on {ConfigDbServer.I.DataDirectory}: {ConfigDbServer.I.ServerConnection.Port}", e);

                new MessageBoxDialogService().ShowOkDialog($"{MainWindow.CantConnectToBundledPostgres} {MainWindow.AlsoDeleteFolderMayHelp} {ConfigDbServer.I.DataDirectory}");

                // Offers the last custom server settings, or the "CalsaLia3" database name when
                // none was saved.
                DatabaseDialogResult dialogResult = new DatabaseDialogServiceService().ShowDialog(ConfigDbServer.I.CustomServerConnection,
                    DatabaseTypes.H2N3, ConfigDbServer.I.CustomServerDatabaseName ?? "CalsaLia3", true);

                if (dialogResult == null)
                {
                    LogSessions.Database.LogMessage($"PostgreSQL server dialog canceled. Closing application...");
                    ApplicationHelper.ShutDown();
                }
                else
                {
                    LogSessions.Database.LogMessage($"User selected external postgres server {dialogResult.ServerConnection}/{dialogResult.DatabaseName}");

                    // The chosen server is saved but not tried in this call, and the method ends
                    // after saving.
                    ConfigDbServer.I.SetCustomServer(dialogResult.ServerConnection, dialogResult.DatabaseName).Save();
                }
            }
        }

        /// <summary>
        /// Creates the named database on the given server if it is absent; the existence check and
        /// the creation each run on a worker thread, and the observer may be null here.
        /// </summary>
        public static async Task CreateDatabaseIfNotExists(string databaseName, ServerConnection sc, ILoadStatusObserver observer)
        {
            if (await Task.Factory.StartNew(() => PgDatabaseHelper.DatabaseExists(databaseName, sc)))
            {
                return;
            }

            LogSessions.Database.LogMessage($"Creating database : {sc}; {databaseName}");
            observer?.OnStatusChanged("Creating database...");

            await Task.Factory.StartNew(() => DatabaseService.CreateDatabase(sc, databaseName));
        }

        /// <summary>
        /// Runs synchronously. A directory not recognised as a cluster is deleted with all its
        /// content and then initialised afresh.
        /// </summary>
        private static void CreateDatabaseIfNotExists(string dataDirectory, ILoadStatusObserver observer)
        {
            if (!PgBundledServerHelper.IsDatabaseCluster(dataDirectory))
            {
                LogSessions.Database.LogMessage("Initializing database cluseter on " + dataDirectory);

                observer.OnStatusChanged("Initializing database cluster...");
                // Clean directory for Database if running program the first time
                DirectoryHelper.DeleteIfExists(dataDirectory);
                PgBundledServerHelper.InitDatabaseCluster(dataDirectory);
            }
        }
    }
}
