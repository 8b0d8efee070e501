using System.Collections.Generic;
using System.Threading;
using Common;
using Npgsql;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import.Helpers;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.Import
{
    /// <summary>
    /// A stored tournament summary.
    /// </summary>
    public class TournamentSummaryDbData
    {
        public long TournamentId;
        public int Room;
        public TournamentSummaryParseData Data;
    }

    /// <summary>
    /// The stored tournament summaries not yet counted. No summary is read from files here: the
    /// rooms' summary formats show nowhere in the code.
    /// </summary>
    public class UnbuiltTournamentSummariesProvider
    {
        public bool HasAnyUnbuiltSummaries() => "SELECT 1 FROM tournament_summaries WHERE NOT is_built LIMIT 1".ExecuteInt() == 1;

        public bool HasAnyBuiltSummary() => "SELECT 1 FROM tournament_summaries WHERE is_built LIMIT 1".ExecuteInt() == 1;

        public IEnumerable<TournamentSummaryDbData> GetUnbuiltSummaries()
        {
            return "SELECT tournament_id, room, data FROM tournament_summaries WHERE NOT is_built ORDER BY tournament_id"
                .ExecuteQuery(dr => new TournamentSummaryDbData {TournamentId = dr.GetInt64(0), Room = dr.GetInt32(1), Data = ((byte[]) dr[2]).Deserialize<TournamentSummaryParseData>()});
        }
    }

    public static class TournamentSummariesImportHelper
    {
        /// <summary>
        /// Builds each summary into its tournament's info and its players' winnings (as far as
        /// the licence covers its buy-in), marks it built and stores the changed statistics.
        /// </summary>
        public static void ImportSummaries(IEnumerable<TournamentSummaryDbData> summaries, CancellationToken cancellationToken, BuildStatsWorkerObserver observer)
        {
            var psdCache = Workflow.Get<PsdCache>();
            var builder = new TournamentSummaryBuildHelper(psdCache, Workflow.Get<TournamentInfoRepository>());
            foreach (var summary in summaries)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                builder.BuildTournamentSummaryOrCatch(summary.Data);
                "UPDATE tournament_summaries SET is_built = true WHERE tournament_id = @id AND room = @room".ExecuteNonQuery(
                    new NpgsqlParameter("id", summary.TournamentId), new NpgsqlParameter("room", summary.Room));
                observer.TournamentSummariesBuilt++;
            }

            psdCache.Save();
        }
    }
}
