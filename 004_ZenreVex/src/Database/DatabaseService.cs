using System.IO;
using Common;
using Common.Database;
using Npgsql;

namespace ZenreVex.Database
{
    /// <summary>
    /// The program's database: connecting, creating it with its schema, keeping it at the
    /// program's version, and what the import asks of it.
    /// </summary>
    public static class DatabaseService
    {
        /// <summary>
        /// The schema scripts, one a version; db_info.version counts those that have run.
        /// </summary>
        private static readonly string[] Scripts = { ReadResource("ZenreVex.Database.Schema.sql") };

        public static bool TryConnect()
        {
            return PgDatabaseHelper.TryConnect(ConfigDbServer.I.ServerConnection);
        }

        /// <summary>
        /// The custom server's database is usable: missing and created now, or built now as a new
        /// one is (an empty one too: made by hand, or its creation cut off).
        /// </summary>
        public static bool VerifyDatabase()
        {
            var sc = ConfigDbServer.I.ServerConnection;
            var databaseName = ConfigDbServer.I.DatabaseName;
            if (!PgDatabaseHelper.DatabaseExists(databaseName, sc))
                PgDatabaseHelper.CreateDatabase(sc, databaseName);
            using (var connection = Open(sc, databaseName))
            {
                Update(connection);
            }

            return true;
        }

        public static void CreateDatabase(ServerConnection sc, string databaseName)
        {
            PgDatabaseHelper.CreateDatabase(sc, databaseName);
            using (var connection = Open(sc, databaseName))
            {
                Update(connection);
            }
        }

        /// <summary>
        /// Whether the schema's scripts have run to the end (a database whose creation was cut off
        /// has no db_info).
        /// </summary>
        public static bool IsBuilt(ServerConnection sc, string databaseName)
        {
            using (var connection = Open(sc, databaseName))
            {
                return GetVersion(connection) > 0;
            }
        }

        /// <summary>
        /// Runs the schema scripts that the program's database has not run yet.
        /// </summary>
        public static void UpdateDatabase()
        {
            using (var connection = ConnectionProvider.GetOpenConnection())
            {
                Update(connection);
            }
        }

        public static bool IsDatabaseEmpty()
        {
            return "SELECT 1 FROM hands LIMIT 1".ExecuteInt() == 0;
        }

        public static int GetBuiltHandsCount()
        {
            return "SELECT count(*) FROM hands WHERE is_built".ExecuteInt();
        }

        /// <summary>
        /// False while a light import has not run to its end.
        /// </summary>
        public static bool IsHandHistoryConstistent
        {
            get => "SELECT is_hand_history_consistent::int FROM db_info".ExecuteInt() == 1;
            set => "UPDATE db_info SET is_hand_history_consistent = @value".ExecuteNonQuery(new NpgsqlParameter("value", value));
        }

        /// <summary>
        /// False while building statistics has not run to its end.
        /// </summary>
        public static bool IsPlayersPdiConsistent
        {
            get => "SELECT is_players_pdi_consistent::int FROM db_info".ExecuteInt() == 1;
            set => "UPDATE db_info SET is_players_pdi_consistent = @value".ExecuteNonQuery(new NpgsqlParameter("value", value));
        }

        private static void Update(NpgsqlConnection connection)
        {
            for (var version = GetVersion(connection); version < Scripts.Length; version++)
            {
                using (var transaction = connection.BeginTransaction())
                {
                    connection.ExecuteNonQuery(Scripts[version]);
                    connection.ExecuteNonQuery("UPDATE db_info SET version = @version", new NpgsqlParameter("version", version + 1));
                    transaction.Commit();
                }
            }
        }

        private static int GetVersion(NpgsqlConnection connection)
        {
            return connection.ExecuteInt("SELECT to_regclass('db_info') IS NOT NULL") == 1
                ? connection.ExecuteInt("SELECT version FROM db_info")
                : 0;
        }

        private static NpgsqlConnection Open(ServerConnection sc, string databaseName)
        {
            var connection = new NpgsqlConnection(sc.GetConnectionString(databaseName));
            connection.Open();
            return connection;
        }

        private static string ReadResource(string name)
        {
            using (var reader = new StreamReader(typeof(DatabaseService).Assembly.GetManifestResourceStream(name)))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
