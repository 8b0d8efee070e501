/*
 * Stores range-research reports by integer id, each with a header and data, and can delete one
 * report or clear all report data. GetReportData reports its loading progress through an
 * IReportLoadingObserver.
 */
using System.Collections.Generic;

namespace ZenreVex.RangeResearch;

public interface IRangeResearchDbService
{
    void SaveReport(RangeReportResult result);
    RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer);
    bool HasData(int reportId);
    void DeleteReport(int reportId);
    RangeReportResultHeader GetReportHeader(int reportId);
    IEnumerable<RangeReportResultHeader> GetAllReportHeaders();
    void ClearReportsData();
    void SaveReportHeader(RangeReportResultHeader header);
}
