/*
 * Reads the hands table by its is_built flag: counts and lists of unbuilt hands, optionally from a
 * date on, and whether any built or unbuilt hand exists. ClearAllStatistics undoes every build. It
 * deletes the players' rows and resets the flags, so the same hands and summaries come back as
 * unbuilt. It then clears the in-memory caches and tells subscribers.
 */
using System;
using System.Collections.Generic;
using Common;
using Npgsql;
using ZenreVex.Import.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    public interface IUnbuiltHandsProvider
    {
        int GetUnbuiltHandsCount();
        int GetUnbuiltHandsCount(DateTime minDatePlayed);
        IEnumerable<HandHistoryFromDb> GetUnbuiltHands();
        IEnumerable<HandHistoryFromDb> GetUnbuiltHands(DateTime minDatePlayed);
        bool HasUnbuiltHands();
        bool HasBuiltHands();
    }

    /// <summary>
    /// The stored hand histories whose statistics are not built yet.
    /// </summary>
    public class UnbuiltHandsProvider : IUnbuiltHandsProvider
    {
        /// <summary>
        /// DateTime.MinValue as the bound lets the date filter pass every dated hand.
        /// </summary>
        public int GetUnbuiltHandsCount() => GetUnbuiltHandsCount(DateTime.MinValue);

        public int GetUnbuiltHandsCount(DateTime minDatePlayed)
        {
            return "SELECT count(*) FROM hands WHERE NOT is_built AND date_played >= @date".ExecuteInt(DateParameter(minDatePlayed));
        }

        public IEnumerable<HandHistoryFromDb> GetUnbuiltHands() => GetUnbuiltHands(DateTime.MinValue);

        public IEnumerable<HandHistoryFromDb> GetUnbuiltHands(DateTime minDatePlayed)
        {
            // Ordered by date, then by id, so hands are built in the order they were played, with
            // ties in a fixed order.
            return "SELECT hand_id, room, hand_history FROM hands WHERE NOT is_built AND date_played >= @date ORDER BY date_played, hand_id"
                .ExecuteQuery(dr => new HandHistoryFromDb {HhDatabaseId = dr.GetInt32(0), Room = (Rooms) dr.GetInt32(1), Hh = dr.GetString(2)},
                    DateParameter(minDatePlayed));
        }

        /// <summary>
        /// LIMIT 1 stops at the first matching row; the result is true only when the query returns
        /// 1.
        /// </summary>
        public bool HasUnbuiltHands() => "SELECT 1 FROM hands WHERE NOT is_built LIMIT 1".ExecuteInt() == 1;

        public bool HasBuiltHands() => "SELECT 1 FROM hands WHERE is_built LIMIT 1".ExecuteInt() == 1;

        /// <summary>
        /// Forgets every player's statistics, stored and held in memory; the stored hand histories
        /// and tournament summaries stay, to be built again.
        /// </summary>
        public static void ClearAllStatistics()
        {
            "DELETE FROM players; DELETE FROM player_statistics; UPDATE hands SET is_built = false; UPDATE tournament_summaries SET is_built = false".ExecuteNonQuery();
            // The tables are emptied first; then the caches are cleared and the repositories
            // reload, so they read the empty players table. The event goes out last, once all of
            // that is done.
            Workflow.Get<DataModel.PsdCache>()?.Clear();
            Workflow.Get<Database.AliasPsdCache>()?.Clear();
            Workflow.Get<Database.PlayersRepository>()?.Load();
            Workflow.Get<Database.PlayersBaseStatsRepository>()?.Load();
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Publish(null);
        }

        private static NpgsqlParameter DateParameter(DateTime minDatePlayed)
        {
            // Typed as Timestamp, as in the insert that stores date_played.
            return new NpgsqlParameter("date", NpgsqlTypes.NpgsqlDbType.Timestamp) {Value = minDatePlayed};
        }
    }
}
