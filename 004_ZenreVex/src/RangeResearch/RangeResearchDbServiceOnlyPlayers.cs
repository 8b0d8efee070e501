/*
 * Stores, loads and deletes range report results in the reports table. Each report keeps a
 * serialized header, and its result data is held either in a bytea column or, for large results,
 * in PostgreSQL large objects whose ids live in that header. Save and delete both read the header
 * first so earlier large objects are removed, and loading picks its path from the header's flag. A
 * separate overload builds fresh game-type data by merging the stored statistics of a list of
 * players.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using Npgsql;
using NpgsqlTypes;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchDbServiceOnlyPlayers : IRangeResearchDbService
    {
        /// <summary>
        /// Results with at least this many hands and some filter data are saved as large objects
        /// instead of a single bytea cell.
        /// </summary>
        public const int MaxHandsToStoreAsBytea = 50000000;
        public const int ChunksCountToSplitLargeObject = 20;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveReport(RangeReportResult result)
        {
            if (result == null) throw new ArgumentNullException(@"result");
            // Deleting first removes the old row and any large objects it referenced, so saving
            // again leaves neither behind.
            DeleteReport(result.Header.Report.Id);

            Stopwatch sw;
            LogSessions.RangeResearch.EnterMethod("SaveReport");
            sw = Stopwatch.StartNew();
            // Bytea is chosen when there is no data, when the hand count is below the threshold,
            // or when there are no filters to split on.
            if (result.Data.Data == null || result.Data.Data.HandsCount < MaxHandsToStoreAsBytea ||
                result.Data.Data.FiltersData.Count == 0)
            {
                result.Header.IsSavedAsLargeObjects = false;
                result.Header.LargeObjectIds = null;
                LogSessions.RangeResearch.LogMessage(
                    $@"Saving report data as bytea cell, hands={result.Data.Data?.HandsCount}");
                $@"INSERT INTO reports(report_id, header, data) VALUES({result.Header.Report.Id}, :header, :data)".ExecuteNonQuery(
                    new NpgsqlParameter(@"header", NpgsqlDbType.Bytea) { Value = result.Header.SerializeToBytes() },
                    new NpgsqlParameter(@"data", NpgsqlDbType.Bytea) { Value = result.Data.SerializeToBytes() });
                sw.Stop();
                LogSessions.RangeResearch.LogMessage($@"Report saved for {sw.Elapsed}");
            }
            else
            {
                LogSessions.RangeResearch.LogMessage(
                    $@"Saving report data as large object, hands={result.Data.Data?.HandsCount}");
                result.Header.IsSavedAsLargeObjects = true;
                // Over 300,000,000 hands use 2, otherwise 50. The SplitOn argument is the filter
                // count divided by this value, with a minimum of 1. For example, 120 filters give
                // 120 / 50 = 2, and 30 filters give 0, which is raised to 1.
                var splitIntoCount = result.Data.Data.HandsCount > MaxHandsToStoreAsBytea * 6 ? 2 : 50;
                // Each split part is written as its own large object, and the ids are kept in
                // order in the header, which is then inserted without a data cell.
                result.Header.LargeObjectIds = result.Data
                    .SplitOn(Math.Max(1, result.Data.Data.FiltersData.Count / splitIntoCount))
                    .Select(x => x.SerializeLargeObect()).ToList();
                $@"INSERT INTO reports(report_id, header) VALUES({result.Header.Report.Id}, :header)".ExecuteNonQuery(
                    new NpgsqlParameter(@"header", NpgsqlDbType.Bytea) { Value = result.Header.SerializeToBytes() });
                sw.Stop();
                LogSessions.RangeResearch.LogMessage($@"Report saved for {sw.Elapsed}");
            }

            LogSessions.RangeResearch.LeaveMethod(@"SaveReport");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer)
        {
            // The header decides the storage form; when no header row exists there is no report,
            // and null is returned.
            var header = GetReportHeader(reportId);
            if (header == null) return null;
            if (header.IsSavedAsLargeObjects)
            {
                // Any failure reading or joining the parts is logged and yields null rather than a
                // partial result.
                try
                {
                    return RangeReportResultData.FromSplittedData(header.LargeObjectIds
                        .Select(id => id.DeserializeLargeObject<RangeReportResultData>()).ToList());
                }
                catch (Exception e)
                {
                    LogSessions.RangeResearch.LogExceptionUnique(@"in RangeResearchDb.GetReportData", e);
                    return null;
                }
            }

            // Only the first matching row is used; null when none matches.
            return $@"SELECT data FROM reports WHERE report_id = {reportId}".ExecuteQuery(dr =>
                ((byte[]) dr[0]).Deserialize<RangeReportResultData>()).FirstOrDefault();
        }

        /// <summary>
        /// Merges the stored statistics of every given player for one game type into a fresh
        /// GameTypeStatData, without reading saved report data.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameTypeStatData GetReportData(IEnumerable<NicknameRoom> players, IRangeReportBuildObserver observer,
            int gameTypeOptionId,
            System.Threading.CancellationToken cancellationToken)
        {
            var result = new GameTypeStatData();
            var psdProvider = new PsdFromDatabaseProvider()
                {IgnoreReportData = true, PsdProtoModel = PlayerStatisticsData.RangeReseachTypeModel};
            foreach (var nick in players)
            {
                // Cancellation stops the loop and returns what was merged so far.
                if (cancellationToken.IsCancellationRequested)
                {
                    break;
                }

                var psd = psdProvider.GetPsd(nick);
                // Players with no stored statistics, or no data for this game type, are skipped.
                var data = psd?.GetGameTypeDataFull(gameTypeOptionId);
                if (data != null)
                {
                    result.AddData(data);
                }

                // Progress is reported for every player handled, whether or not data was found.
                observer?.OnPlayersDataLoaded();
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasData(int reportId)
        {
            // True only when a row with this id exists, judged by the query returning 1.
            return $@"SELECT 1 FROM reports WHERE report_id = {reportId}".ExecuteInt() == 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteReport(int reportId)
        {
            var header = GetReportHeader(reportId);
            // Large objects are removed before the row because their ids exist only in its header.
            // A failure here is logged, and the row is still deleted.
            if (header?.IsSavedAsLargeObjects ?? false)
            {
                try
                {
                    header.LargeObjectIds?.ForEach(PgDatabaseHelper.DeleteLargeObject);
                }
                catch (Exception e)
                {
                    LogSessions.RangeResearch.LogExceptionUnique(@"in RangeResearchDb.DeleteReport", e);
                }
            }

            $@"DELETE FROM reports WHERE report_id = {reportId}".ExecuteNonQuery();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<RangeReportResultHeader> GetAllReportHeaders()
        {
            return @"SELECT header FROM reports".ExecuteQuery(dr => ((byte[]) dr[0]).Deserialize<RangeReportResultHeader>());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearReportsData()
        {
            // Headers are cleared and written back one at a time; only the header column is
            // updated.
            foreach (var header in GetAllReportHeaders())
            {
                header.ClearData();
                SaveReportHeader(header);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RangeReportResultHeader GetReportHeader(int reportId)
        {
            // Null when no row has this id.
            return $@"SELECT header FROM reports WHERE report_id = {reportId}".ExecuteQuery(dr =>
                ((byte[]) dr[0]).Deserialize<RangeReportResultHeader>()).FirstOrDefault();
        }
        /// <summary>
        /// Rewrites only the header of an existing row; when no row matches, nothing is changed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveReportHeader(RangeReportResultHeader header)
        {
            $@"UPDATE reports SET header = :header WHERE report_id = {header.Report.Id}".ExecuteNonQuery(
                new NpgsqlParameter(@"header", NpgsqlDbType.Bytea)
                {
                    Value = header.SerializeToBytes()
                });
        }
    }
}
