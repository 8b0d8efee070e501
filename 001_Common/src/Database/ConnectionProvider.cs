using Npgsql;

namespace Common.Database
{
    /// <summary>
    /// Gives the connection string of the program's database.
    /// </summary>
    public interface IConnectionProvider
    {
        string ConnectionString { get; }
    }

    /// <summary>
    /// The connection that the SQL extension methods run on; the loader sets the provider once the
    /// server and the database are known.
    /// </summary>
    public static class ConnectionProvider
    {
        public static IConnectionProvider IConnectionProvider { get; set; }

        public static NpgsqlConnection GetOpenConnection()
        {
            var connection = new NpgsqlConnection(IConnectionProvider.ConnectionString);
            connection.Open();
            return connection;
        }
    }
}
