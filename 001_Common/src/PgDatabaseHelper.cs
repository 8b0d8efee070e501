/*
 * Creates, drops and checks databases over a short-lived connection to the server's "postgres"
 * database, using the given ServerConnection. GetVersion and DeleteLargeObject work on the
 * program's own database instead, through the string extensions.
 */
using Common.Database;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Databases of a server, asked through its maintenance database "postgres".
    /// </summary>
    public static class PgDatabaseHelper
    {
        public static bool DatabaseExists(string databaseName, ServerConnection sc)
        {
            using (var connection = OpenMaintenanceConnection(sc))
            {
                // ExecuteInt gives 0 when no row matches, so only a name that exists compares
                // equal to 1.
                return connection.ExecuteInt("SELECT 1 FROM pg_database WHERE datname = @name",
                    new NpgsqlParameter("name", databaseName)) == 1;
            }
        }

        public static void CreateDatabase(ServerConnection sc, string databaseName)
        {
            using (var connection = OpenMaintenanceConnection(sc))
            {
                // CREATE DATABASE accepts no parameters, so the name is quoted as an identifier;
                // template0 lets the UTF8 encoding differ from the template's.
                connection.ExecuteNonQuery($"CREATE DATABASE {QuoteIdentifier(databaseName)} ENCODING 'UTF8' TEMPLATE template0");
            }
        }

        public static void DropDatabase(ServerConnection sc, string databaseName)
        {
            // The pooled connections of this program would keep the database in use.
            NpgsqlConnection.ClearAllPools();
            using (var connection = OpenMaintenanceConnection(sc))
            {
                connection.ExecuteNonQuery($"DROP DATABASE IF EXISTS {QuoteIdentifier(databaseName)}");
            }
        }

        /// <summary>
        /// The version of the program's server (ConnectionProvider).
        /// </summary>
        public static string GetVersion()
        {
            return "SHOW server_version".ExecuteQuery(dr => dr.GetString(0))[0];
        }

        public static void DeleteLargeObject(uint oid)
        {
            "SELECT lo_unlink(@oid)".ExecuteNonQuery(new NpgsqlParameter("oid", NpgsqlTypes.NpgsqlDbType.Oid) { Value = oid });
        }

        public static bool TryConnect(ServerConnection sc)
        {
            try
            {
                using (OpenMaintenanceConnection(sc))
                {
                    // Opening either succeeds or throws, and the connection is closed at once;
                    // exceptions other than NpgsqlException still propagate.
                    return true;
                }
            }
            catch (NpgsqlException)
            {
                return false;
            }
        }

        private static NpgsqlConnection OpenMaintenanceConnection(ServerConnection sc)
        {
            var connection = new NpgsqlConnection(sc.GetConnectionString("postgres"));
            connection.Open();
            return connection;
        }

        private static string QuoteIdentifier(string name)
        {
            // Doubling embedded quotes keeps a name like a"b a single identifier: "a""b".
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }
    }
}
