using System;

namespace ZenreVex.Import
{
    /// <summary>
    /// The progress of building statistics from the stored hand histories.
    /// </summary>
    public class BuildStatsWorkerObserver : LightImportObserver, IDisposable
    {
        public BuildStatsWorkerObserver(int handsProcessedCount) : base(handsProcessedCount)
        {
        }

        /// <summary>
        /// Raised once, when the first hand is built.
        /// </summary>
        public event Action FirstItemHandled;

        public int HandsCountToImport { get; set; }

        public int TournamentSummariesBuilt { get; set; }

        public override double ProgressPercents => HandsCountToImport <= 0 ? (IsCompleted ? 100 : 0) : HandsProcessedCount * 100.0 / HandsCountToImport;

        public override string ProgressDetails => $"{HandsProcessedCount}/{HandsCountToImport}";

        public void OnHandBuilt()
        {
            if (HandsProcessedCount++ == 0)
                FirstItemHandled?.Invoke();
        }

        public void Dispose()
        {
            if (!IsCompleted)
                OnCompleted();
        }
    }
}
