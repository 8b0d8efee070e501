/*
 * Collects the counters an import updates and turns them into progress, speed and elapsed time.
 * The stopwatch runs from OnStarted to OnCompleted. OnPreviewStarted clears the completed state
 * and the time before a new run. ProgressPercents and ProgressDetails are virtual, so a subclass
 * such as BuildStatsWorkerObserver can measure hands instead of files.
 */
using System;
using System.Diagnostics;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    /// <summary>
    /// The progress of an import: hands handled, duplicates and refused texts, speed and time.
    /// </summary>
    public class LightImportObserver : IProgressProvider
    {
        private readonly Stopwatch _stopwatch = new Stopwatch();

        /// <summary>
        /// A starting count lets a run continue from hands already handled.
        /// </summary>
        public LightImportObserver(int handsProcessedCount = 0)
        {
            HandsProcessedCount = handsProcessedCount;
        }

        public event Action Started;
        public event Action Completed;
        public event Action OperationChanged;

        public int FilesToImportCount { get; set; }
        public int FilesImportedCount { get; set; }
        public int HandsProcessedCount { get; set; }
        public int DuplicatesCount { get; set; }

        /// <summary>
        /// Texts that are no hand history of the format the program reads.
        /// </summary>
        public int ErrorsCount { get; set; }

        public bool IsCompleted { get; private set; }
        public bool PerformingProgresslessOperation { get; set; }
        public string CurrentOperationDescription { get; set; }
        public TimeSpan ElapsedTime => _stopwatch.Elapsed;

        /// <summary>
        /// Hands a second.
        /// </summary>
        public double Speed => ElapsedTime.TotalSeconds > 0 ? HandsProcessedCount / ElapsedTime.TotalSeconds : 0;

        /// <summary>
        /// With 3 of 12 files imported this gives 25; with no files to import it gives 0 until
        /// completion, then 100.
        /// </summary>
        public virtual double ProgressPercents => FilesToImportCount <= 0 ? (IsCompleted ? 100 : 0) : FilesImportedCount * 100.0 / FilesToImportCount;

        public virtual string ProgressDetails => $"{FilesImportedCount}/{FilesToImportCount}, {HandsProcessedCount}";

        /// <summary>
        /// Resets without starting, so ElapsedTime reads zero until OnStarted is called.
        /// </summary>
        public void OnPreviewStarted()
        {
            IsCompleted = false;
            _stopwatch.Reset();
        }

        public void OnStarted()
        {
            _stopwatch.Start();
            Started?.Invoke();
        }

        public void OnOperationChanged()
        {
            OperationChanged?.Invoke();
        }

        /// <summary>
        /// Stopping the stopwatch fixes ElapsedTime and Speed at their final values.
        /// </summary>
        public void OnCompleted()
        {
            _stopwatch.Stop();
            IsCompleted = true;
            Completed?.Invoke();
        }
    }
}
