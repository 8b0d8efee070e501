using System.Linq;
using Common;
using Common.Database;
using Newtonsoft.Json;
using Npgsql;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// What is known of each tournament, from its hands and its summary (the tournaments table).
    /// </summary>
    public class TournamentInfoRepository
    {
        /// <summary>
        /// Null for a tournament that no built hand or summary named.
        /// </summary>
        public TournamentInfo Get(long tournamentId)
        {
            return "SELECT info FROM tournaments WHERE tournament_id = @id"
                .ExecuteQuery(dr => JsonConvert.DeserializeObject<TournamentInfo>(dr.GetString(0)), new NpgsqlParameter("id", tournamentId))
                .FirstOrDefault();
        }

        public void Save(TournamentInfo info)
        {
            using (var connection = ConnectionProvider.GetOpenConnection())
            {
                Save(connection, info);
            }
        }

        public void Save(NpgsqlConnection connection, TournamentInfo info)
        {
            connection.ExecuteNonQuery("INSERT INTO tournaments (tournament_id, info) VALUES (@id, @info) ON CONFLICT (tournament_id) DO UPDATE SET info = @info",
                new NpgsqlParameter("id", info.TournamentId), new NpgsqlParameter("info", JsonConvert.SerializeObject(info)));
        }

        /// <summary>
        /// The summary's buy-in and currency go into the tournament's info, which is made when
        /// none is stored.
        /// </summary>
        public void ImportTournamentSummary(TournamentSummaryParseData summary, out TournamentInfo info)
        {
            info = Get(summary.TournamentId) ?? new TournamentInfo {TournamentId = summary.TournamentId, Room = summary.Room};
            info.BuyIn = summary.BuyInWithRake;
            info.Currency = summary.Currency;
            Save(info);
        }
    }
}
