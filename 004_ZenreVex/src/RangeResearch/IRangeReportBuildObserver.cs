/*
 * Callbacks that report progress while a range report is built. The stages cover finding players,
 * saving, loading data and calculating stats, and each stage has started and completed
 * notifications. Two counters track hands processed against the total to process.
 */
namespace ZenreVex.RangeResearch;

public interface IRangeReportBuildObserver
{
    void OnFindingPlayersStarted();
    void OnFindingPlayersCompleted();
    void OnFindingPlayerProcessed();
    void OnPlayerFound();
    void OnSavingStarted();
    void OnSavingCompleted();
    void OnLoadingDataStarted();
    void OnPlayersDataLoaded();
    void OnLoadingDataCompleted();
    void OnCalculatingStatsStarted();
    void OnCalculatingStatsCompleted();
    void OnStatCaseOppsFound(int cases, int opps);
    /// <summary>
    /// The total is write-only, while HandsProcessed can also be read back.
    /// </summary>
    int HandsToProcess { set; }
    int HandsProcessed { get; set; }
}
