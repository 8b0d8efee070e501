using System;
using System.IO;
using Common.Database;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// The database server: the bundled one, started by the program from its own data directory,
    /// or a custom one that the user chose.
    /// </summary>
    [ProtoContract]
    public class ConfigDbServer : SingleFileObject<ConfigDbServer>, IConnectionProvider
    {
        public static ConfigDbServer I => _instance ?? (_instance = new ConfigDbServer().Load());
        private static ConfigDbServer _instance;

        [ProtoMember(1)]
        public bool IsUsingCustomServer;

        [ProtoMember(2)]
        public ServerConnection CustomServerConnection;

        [ProtoMember(3)]
        public string CustomServerDatabaseName;

        [ProtoMember(4)]
        public ServerConnection BundledServerConnection = new ServerConnection { Port = 5433 };

        [ProtoMember(5)]
        public string BundledDatabaseName = "CalsaLia3";

        [ProtoMember(6)]
        public string DataDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pgsql", "data");

        /// <summary>
        /// The folder of PostgreSQL's programs (initdb, pg_ctl) that run the bundled server.
        /// </summary>
        [ProtoMember(7)]
        public string PgsqlBinDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pgsql", "bin");

        public ServerConnection ServerConnection => IsUsingCustomServer ? CustomServerConnection : BundledServerConnection;

        public string DatabaseName => IsUsingCustomServer ? CustomServerDatabaseName : BundledDatabaseName;

        public string ConnectionString => ServerConnection.GetConnectionString(DatabaseName);

        public ConfigDbServer SetCustomServer(ServerConnection serverConnection, string databaseName)
        {
            IsUsingCustomServer = true;
            CustomServerConnection = serverConnection;
            CustomServerDatabaseName = databaseName;
            return this;
        }
    }
}
