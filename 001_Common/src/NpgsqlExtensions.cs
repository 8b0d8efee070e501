using System;
using System.Collections.Generic;
using Common.Database;
using Npgsql;

namespace Common
{
    /// <summary>
    /// Runs SQL text on the program's database (ConnectionProvider), one connection a call.
    /// </summary>
    public static class NpgsqlExtensions
    {
        public static List<T> ExecuteQuery<T>(this string sql, Func<NpgsqlDataReader, T> read, params NpgsqlParameter[] parameters)
        {
            using (var connection = ConnectionProvider.GetOpenConnection())
            {
                return connection.ExecuteQuery(sql, read, parameters);
            }
        }

        public static List<T> ExecuteQuery<T>(this NpgsqlConnection connection, string sql, Func<NpgsqlDataReader, T> read, params NpgsqlParameter[] parameters)
        {
            var result = new List<T>();
            using (var command = CreateCommand(connection, sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(read(reader));
                }
            }

            return result;
        }

        /// <summary>
        /// The number of rows affected.
        /// </summary>
        public static int ExecuteNonQuery(this string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = ConnectionProvider.GetOpenConnection())
            {
                return connection.ExecuteNonQuery(sql, parameters);
            }
        }

        public static int ExecuteNonQuery(this NpgsqlConnection connection, string sql, params NpgsqlParameter[] parameters)
        {
            using (var command = CreateCommand(connection, sql, parameters))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The first column of the first row as an int; 0 when there is no row or it is null.
        /// </summary>
        public static int ExecuteInt(this string sql, params NpgsqlParameter[] parameters)
        {
            using (var connection = ConnectionProvider.GetOpenConnection())
            {
                return connection.ExecuteInt(sql, parameters);
            }
        }

        public static int ExecuteInt(this NpgsqlConnection connection, string sql, params NpgsqlParameter[] parameters)
        {
            using (var command = CreateCommand(connection, sql, parameters))
            {
                var value = command.ExecuteScalar();
                return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
            }
        }

        private static NpgsqlCommand CreateCommand(NpgsqlConnection connection, string sql, NpgsqlParameter[] parameters)
        {
            var command = new NpgsqlCommand(sql, connection);
            command.Parameters.AddRange(parameters);
            return command;
        }
    }
}
