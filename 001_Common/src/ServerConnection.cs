/*
 * Connection settings stored with protobuf, by default the postgres user on the local machine at
 * port 5432.
 */
using Npgsql;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// Where a PostgreSQL server listens and whom to log in as.
    /// </summary>
    [ProtoContract]
    public class ServerConnection
    {
        [ProtoMember(1)]
        public string Host = "127.0.0.1";

        [ProtoMember(2)]
        public int Port = 5432;

        [ProtoMember(3)]
        public string User = "postgres";

        [ProtoMember(4)]
        public string Password;

        public string GetConnectionString(string databaseName)
        {
            // The builder escapes the values, so a password that holds ';' or '=' stays a single
            // setting.
            return new NpgsqlConnectionStringBuilder
            {
                Host = Host,
                Port = Port,
                Username = User,
                Password = Password,
                Database = databaseName
            }.ConnectionString;
        }

        public override string ToString()
        {
            // This text leaves out the password.
            return $"{User}@{Host}:{Port}";
        }
    }
}
