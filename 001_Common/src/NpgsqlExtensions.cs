/*
 * Runs SQL through Npgsql as extension methods in two forms. The string form opens a connection
 * from ConnectionProvider, runs the SQL and disposes the connection. The connection form leaves
 * the connection to the caller. Each string form hands its work to the matching connection form,
 * and every connection form builds its command through CreateCommand, which attaches the
 * parameters. On top of these, an object is stored as a PostgreSQL large object from its protobuf
 * bytes and is read back by oid.
 */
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
                // The connection is disposed only after the list is fully built, so read must copy
                // values out of the reader rather than keep the reader.
                return connection.ExecuteQuery(sql, read, parameters);
            }
        }

        public static List<T> ExecuteQuery<T>(this NpgsqlConnection connection, string sql, Func<NpgsqlDataReader, T> read, params NpgsqlParameter[] parameters)
        {
            var result = new List<T>();
            using (var command = CreateCommand(connection, sql, parameters))
            using (var reader = command.ExecuteReader())
            {
                // read is called once for each row, with the reader positioned on that row; a
                // query with no rows gives an empty list.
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
                // Convert.ToInt32 also accepts other numeric types, such as the bigint from COUNT,
                // but it throws when the value does not fit an int.
                return value == null || value is DBNull ? 0 : Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// Stores the object (protobuf) as a large object and gives its oid.
        /// </summary>
        public static uint SerializeLargeObect<T>(this T obj)
        {
            // lo_from_bytea with oid 0 lets the server choose the new oid; the query returns
            // exactly one row, hence [0].
            return "SELECT lo_from_bytea(0, @data)".ExecuteQuery(dr => dr.GetFieldValue<uint>(0),
                new NpgsqlParameter("data", obj.SerializeToBytes()))[0];
        }

        public static T DeserializeLargeObject<T>(this uint oid)
        {
            // lo_get returns the whole object as bytea, which is read as a byte array and then
            // deserialized from protobuf.
            return "SELECT lo_get(@oid)".ExecuteQuery(dr => (byte[]) dr[0],
                new NpgsqlParameter("oid", NpgsqlTypes.NpgsqlDbType.Oid) { Value = oid })[0].Deserialize<T>();
        }

        private static NpgsqlCommand CreateCommand(NpgsqlConnection connection, string sql, NpgsqlParameter[] parameters)
        {
            var command = new NpgsqlCommand(sql, connection);
            command.Parameters.AddRange(parameters);
            return command;
        }
    }
}
