/*
 * Rebuilds a range report's result. The stored copy is deleted, the players matching the report
 * are collected, and then either the requested stats are calculated or, for plain player reports,
 * each found player's game-type data is loaded. Progress goes to an optional observer at each
 * stage, and the async entry point runs the same synchronous build on a task.
 */
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Gurock.SmartInspect;

namespace ZenreVex.RangeResearch
{
    public class RangeReportBuilder
    {
        /// <summary>
        /// Null when the parameterless constructor is used; every notification goes through ?. so
        /// the build also runs without an observer.
        /// </summary>
        private readonly IRangeReportBuildObserver observer = null;
        /// <summary>
        /// Replaced at the start of each BuildReport call and returned at its end.
        /// </summary>
        private RangeReportResultData result;

        public RangeReportBuilder()
        {
        }

        public RangeReportBuilder(IRangeReportBuildObserver observer)
        {
            this.observer = observer;
        }

        public async Task<RangeReportResultData> BuildReportAsync(RangeReport report, CancellationToken cancellationToken)
        {
            return await Task.Factory.StartNew(() => BuildReport(report, cancellationToken));
        }

        public RangeReportResultData BuildReport(RangeReport report, CancellationToken cancellationToken)
        {
            if (report == null) throw new ArgumentNullException(@"report");

            // The stored result is dropped before rebuilding, so it is gone even if the build
            // below fails or is cancelled.
            Workflow.Get<IRangeResearchDbService>().DeleteReport(report.Id);

            result = new RangeReportResultData();
            // An unknown game type logs once and returns the fresh result without adding players
            // or setting Data.
            if (ConfigGameTypes.I.FindGameType(report.GameTypeOptionId) == null)
            {
                LogSessions.RangeResearch.LogErrorUnqiue(@"GameTypeOption not found in RangeReportBuilder.BuildReport");
            }
            else
            {
                observer?.OnFindingPlayersStarted();
                foreach (var nick in RangeReportBuildHelper.FindPlayers(report, cancellationToken, observer)
                    .EnumerateCatch(LogSessions.RangeResearch))
                {
                    // After cancellation the remaining names are still enumerated but no longer
                    // added, so FoundPlayers holds only those found before it.
                    if (cancellationToken.IsCancellationRequested)
                    {
                        continue;
                    }

                    result.FoundPlayers.Add(nick);
                }

                observer?.OnFindingPlayersCompleted();

                if (report.HasStatsToCalculate)
                {
                    // When the report covers all players, no player set is passed; otherwise the
                    // calculation is limited to the found players.
                    result.Data = RangeReportBuildHelper.CalculateStats(report.StatsToCalculate.ToList(),
                        report.HitsAllPlayers(),
                        report.HitsAllPlayers() ? null : result.FoundPlayers.ToHashSet(), observer,
                        ConfigGameTypes.I.GetGameTypeOrThrow(report.GameTypeOptionId), cancellationToken);
                }
                else
                {
                    // Custom filter or popup reports that have no stats get empty data and a
                    // warning instead of the per-player load.
                    if (report.IsCustomFilterReport || report.IsCustomPopupReport)
                    {
                        result.Data = new GameTypeStatData();
                        LogSessions.RangeResearch.LogWarning(
                            "Trying to build range research report for custom popup without any stat in it.");
                    }
                    else
                    {
                        // Loads and merges each found player's data for the report's game type.
                        observer?.OnLoadingDataStarted();
                        result.Data = new RangeResearchDbServiceOnlyPlayers().GetReportData(result.FoundPlayers, observer,
                            report.GameTypeOptionId, cancellationToken);
                        observer?.OnLoadingDataCompleted();
                    }
                }
            }

            return result;
        }
    }
}
