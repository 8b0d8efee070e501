using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Lets the user choose a PostgreSQL server and database; null when he cancels.
    /// </summary>
    public class DatabaseDialogServiceService
    {
        public DatabaseDialogResult ShowDialog(ServerConnection serverConnection, DatabaseTypes databaseType, string databaseName, bool isProgramDatabase)
        {
            var window = new DatabaseDialogWindow(serverConnection ?? new ServerConnection(), databaseName);
            if (window.ShowDialog() != true)
                return null;

            return new DatabaseDialogResult {ServerConnection = window.ServerConnection, DatabaseName = window.DatabaseName, DatabaseType = databaseType};
        }
    }
}
