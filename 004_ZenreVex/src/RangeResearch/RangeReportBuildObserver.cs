using System;
using System.Diagnostics;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Counts a report's build as the builder reports it, and shows it as a progress: players
    /// looked through out of all, then hands counted or players' data loaded, then saving.
    /// </summary>
    public class RangeReportBuildObserver : IRangeReportBuildObserver, IProgressProvider
    {
        private readonly int totalPlayers;
        private readonly Stopwatch stopwatch = new Stopwatch();
        private string operation;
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

        public int Cases { get; private set; }

        public int Opportunities { get; private set; }

        public event Action Started;

        public event Action Completed;

        public void OnFindingPlayersStarted()
        {
            stopwatch.Start();
            operation = "Finding players";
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
            operation = "Saving";
        }

        public void OnSavingCompleted()
        {
            stopwatch.Stop();
            operation = null;
            Completed?.Invoke();
        }

        public void OnLoadingDataStarted()
        {
            operation = "Loading players' data";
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
            operation = "Calculating stats";
        }

        public void OnCalculatingStatsCompleted()
        {
        }

        public void OnStatCaseOppsFound(int cases, int opps)
        {
            Cases += cases;
            Opportunities += opps;
        }

        public string ProgressDetails
        {
            get
            {
                switch (operation)
                {
                    case "Finding players": return $"{PlayersProcessedWhileFinding}/{totalPlayers}, {FoundPlayers} found";
                    case "Loading players' data": return $"{LoadedPlayers}/{FoundPlayers}";
                    case "Calculating stats": return $"{HandsProcessed}/{handsToProcess}";
                    default: return null;
                }
            }
        }

        public string CurrentOperationDescription => operation;

        public double ProgressPercents
        {
            get
            {
                switch (operation)
                {
                    case "Finding players": return Percents(PlayersProcessedWhileFinding, totalPlayers);
                    case "Loading players' data": return Percents(LoadedPlayers, FoundPlayers);
                    case "Calculating stats": return Percents(HandsProcessed, handsToProcess);
                    default: return 0;
                }
            }
        }

        /// <summary>
        /// Saving has no figures to show.
        /// </summary>
        public bool PerformingProgresslessOperation => operation == "Saving";

        public TimeSpan ElapsedTime => stopwatch.Elapsed;

        private static double Percents(int done, int total)
        {
            return total == 0 ? 0 : Math.Min(100, done * 100.0 / total);
        }
    }
}
