/*
 * Progress callback for player data, passed into IRangeResearchDbService.GetReportData.
 */
namespace ZenreVex.RangeResearch;

public interface IReportLoadingObserver
{
    void OnPlayerDataLoaded();
}
