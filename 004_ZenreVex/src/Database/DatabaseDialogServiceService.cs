using Common;

namespace ZenreVex.Database
{
    public interface IDatabaseDialogService
    {
        DatabaseDialogResult ShowDialog(ServerConnection serverConnection, DatabaseTypes databaseType, string databaseName, bool isProgramDatabase, bool isCreatingAllowed, DatabaseFilterImport filter);
    }

    /// <summary>
    /// Which databases an import may read: the dialog takes the name typed, so it holds nothing.
    /// </summary>
    public class DatabaseFilterImport
    {
    }

    /// <summary>
    /// Lets the user choose a PostgreSQL server and database; null when he cancels.
    /// </summary>
    public class DatabaseDialogServiceService : IDatabaseDialogService
    {
        public DatabaseDialogResult ShowDialog(ServerConnection serverConnection, DatabaseTypes databaseType, string databaseName, bool isProgramDatabase)
        {
            var window = new DatabaseDialogWindow(serverConnection ?? new ServerConnection(), databaseName);
            if (window.ShowDialog() != true)
                return null;

            return new DatabaseDialogResult {ServerConnection = window.ServerConnection, DatabaseName = window.DatabaseName, DatabaseType = databaseType};
        }

        public DatabaseDialogResult ShowDialog(ServerConnection serverConnection, DatabaseTypes databaseType, string databaseName, bool isProgramDatabase, bool isCreatingAllowed, DatabaseFilterImport filter)
        {
            return ShowDialog(serverConnection, databaseType, databaseName, isProgramDatabase);
        }
    }
}
