using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// A long operation's progress, as the progress view shows it.
    /// </summary>
    public interface IProgressProvider
    {
        string ProgressDetails { get; }

        string CurrentOperationDescription { get; }

        double ProgressPercents { get; }

        bool PerformingProgresslessOperation { get; }

        TimeSpan ElapsedTime { get; }

        event Action Started;

        event Action Completed;
    }
}
