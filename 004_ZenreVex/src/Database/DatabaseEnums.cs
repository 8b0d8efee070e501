/*
 * Holds a flags value combining five database types and a plain record carrying a chosen server
 * connection, database name and database type.
 */
using Common;

namespace ZenreVex.Database
{
    public static class DatabaseTypesExtensions
    {
        public static DatabaseTypes AllDatabaseTypes = DatabaseTypes.H2N2 | DatabaseTypes.H2N3 | DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4;
    }

    public class DatabaseDialogResult
    {
        public ServerConnection ServerConnection;
        public string DatabaseName;
        public DatabaseTypes DatabaseType;
    }
}
