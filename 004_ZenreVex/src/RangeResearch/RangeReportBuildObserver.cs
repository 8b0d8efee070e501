/*
 * Tracks a report build through a phase field. The builder's callbacks move it from finding
 * players, through loading players' data or calculating stats, to saving. Progress text and
 * percentage are derived from the counters of the current phase. Nothing here resets the counters.
 * A stopwatch runs from OnFindingPlayersStarted to OnSavingCompleted, which also raise Started and
 * Completed.
 */
using System;
using System.Diagnostics;
using Common;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Counts a report's build as the builder reports it, and shows it as a progress: players
    /// looked through out of all, then hands counted or players' data loaded, then saving.
    /// </summary>
    public class RangeReportBuildObserver : IRangeReportBuildObserver, IProgressProvider
    {
        /// <summary>
        /// The denominator of the finding phase's progress.
        /// </summary>
        private readonly int totalPlayers;
        /// <summary>
        /// Only started and stopped, never reset, so ElapsedTime keeps the build's duration after
        /// it ends.
        /// </summary>
        private readonly Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// The member names double as keys of the displayed operation text.
        /// </summary>
        private enum Phase { None, FindingPlayers, LoadingPlayersData, CalculatingStats, Saving }

        /// <summary>
        /// None before the build starts and after saving, when no figures or description are shown.
        /// </summary>
        private Phase phase;
        /// <summary>
        /// Written only through the set-only HandsToProcess; it is the denominator of the stats
        /// phase.
        /// </summary>
        private int handsToProcess;

        /// <summary>
        /// totalPlayers: the players in the database, which finding looks through.
        /// </summary>
        public RangeReportBuildObserver(int totalPlayers)
        {
            this.totalPlayers = totalPlayers;
        }

        public int PlayersProcessedWhileFinding { get; private set; }

        public int FoundPlayers { get; private set; }

        public int LoadedPlayers { get; private set; }

        public int HandsToProcess
        {
            set { handsToProcess = value; }
        }

        public int HandsProcessed { get; set; }

        public event Action Started;

        public event Action Completed;

        public void OnFindingPlayersStarted()
        {
            // Timing starts with finding, the first phase of a build.
            stopwatch.Start();
            phase = Phase.FindingPlayers;
            Started?.Invoke();
        }

        public void OnFindingPlayersCompleted()
        {
        }

        public void OnFindingPlayerProcessed()
        {
            PlayersProcessedWhileFinding++;
        }

        public void OnPlayerFound()
        {
            FoundPlayers++;
        }

        public void OnSavingStarted()
        {
            phase = Phase.Saving;
        }

        public void OnSavingCompleted()
        {
            stopwatch.Stop();
            phase = Phase.None;
            Completed?.Invoke();
        }

        public void OnLoadingDataStarted()
        {
            phase = Phase.LoadingPlayersData;
        }

        public void OnPlayersDataLoaded()
        {
            LoadedPlayers++;
        }

        public void OnLoadingDataCompleted()
        {
        }

        public void OnCalculatingStatsStarted()
        {
            phase = Phase.CalculatingStats;
        }

        public void OnCalculatingStatsCompleted()
        {
        }

        /// <summary>
        /// The progress shows no stat's figures.
        /// </summary>
        public void OnStatCaseOppsFound(int cases, int opps)
        {
        }

        /// <summary>
        /// Null outside the three counted phases, for example while saving.
        /// </summary>
        public string ProgressDetails
        {
            get
            {
                switch (phase)
                {
                    case Phase.FindingPlayers: return $"{PlayersProcessedWhileFinding}/{totalPlayers}, {FoundPlayers} {Properties.RangeResearch.PlayersFound}";
                    case Phase.LoadingPlayersData: return $"{LoadedPlayers}/{FoundPlayers}";
                    // For example, 1200/5000 while hands are being counted.
                    case Phase.CalculatingStats: return $"{HandsProcessed}/{handsToProcess}";
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Looks up the text keyed by the phase's name, so renaming a Phase member changes which
        /// text is shown.
        /// </summary>
        public string CurrentOperationDescription => phase == Phase.None ? null : PropertiesHelper<Properties.RangeResearch>.GetValue(phase.ToString());

        public double ProgressPercents
        {
            get
            {
                switch (phase)
                {
                    case Phase.FindingPlayers: return Percents(PlayersProcessedWhileFinding, totalPlayers);
                    case Phase.LoadingPlayersData: return Percents(LoadedPlayers, FoundPlayers);
                    // Stays 0 until CalculateStats sets HandsToProcess, because a zero total gives
                    // 0.
                    case Phase.CalculatingStats: return Percents(HandsProcessed, handsToProcess);
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// Saving has no figures to show.
        /// </summary>
        public bool PerformingProgresslessOperation => phase == Phase.Saving;

        public TimeSpan ElapsedTime => stopwatch.Elapsed;

        private static double Percents(int done, int total)
        {
            // A zero total gives 0 instead of dividing by zero, and the result is capped at 100;
            // for example, 50 of 200 gives 25.
            return total == 0 ? 0 : Math.Min(100, done * 100.0 / total);
        }
    }
}
