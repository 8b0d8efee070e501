using System;
using System.Collections.Generic;
using Common;
using Npgsql;
using ZenreVex.Import.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Reads the hand histories kept in another tracker's PostgreSQL database.
    /// </summary>
    public interface ISideTrackerDbService
    {
        IEnumerable<HandHistoryFromDb> GetAllHands(DateTime minDatePlayed);
    }

    /// <summary>
    /// A tracker database that keeps each hand's text with its id, room and date in
    /// hand_histories (hh_database_id, hh, room, date_played): the form HandHistoryFromDb holds.
    /// </summary>
    public class SideTrackerDbService : ISideTrackerDbService
    {
        private readonly string _connectionString;

        public SideTrackerDbService(ServerConnection sc, string databaseName)
        {
            _connectionString = sc.GetConnectionString(databaseName);
        }

        public IEnumerable<HandHistoryFromDb> GetAllHands(DateTime minDatePlayed)
        {
            using (var connection = new NpgsqlConnection(_connectionString))
            {
                connection.Open();
                return connection.ExecuteQuery("SELECT hh_database_id, hh, room FROM hand_histories WHERE date_played >= @date ORDER BY date_played",
                    dr => new HandHistoryFromDb {HhDatabaseId = dr.GetInt32(0), Hh = dr.GetString(1), Room = (Rooms) dr.GetInt32(2)},
                    new NpgsqlParameter("date", NpgsqlTypes.NpgsqlDbType.Timestamp) {Value = minDatePlayed});
            }
        }
    }

    public static class SideTrackersHelper
    {
        public static ISideTrackerDbService GetSideTrackerService(ServerConnection sc, string databaseName)
        {
            return new SideTrackerDbService(sc, databaseName);
        }

        /// <summary>
        /// The tracker's name, for the import's telemetry.
        /// </summary>
        public static string GetSideTracker(ISideTrackerDbService service)
        {
            return service.GetType().Name;
        }
    }
}
