using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Import
{
    /// <summary>
    /// Published when the user clears the statistics (UnbuiltHandsProvider.ClearAllStatistics).
    /// </summary>
    public class StatisticsCleared : CompositePresentationEvent<object>
    {
    }
}
