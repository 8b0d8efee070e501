/*
 * Decides, one hand at a time, whether a hand passes a report filter, and adds the rebuy and
 * tournament-info checks only for tournament reports. ProcessReportHandData keeps a running
 * session length across calls, built from the gaps between the dates of successive hands, so its
 * result depends on the order in which hands are passed in. Conditions left at their defaults are
 * found once in the constructor and skipped.
 */
using System;
using ZenreVex.DataModel;
using ZenreVex.Database;

namespace ZenreVex.DataView
{
    public class ReportFilterHelper
    {
        private readonly bool _searchForRebuys;
        private readonly PlayerStatisticsData _playerStatsData;

        private ReportFilter _reportFilter;
        /// <summary>
        /// These skip flags are set once, from the filter given to the constructor. Assigning
        /// ReportFilter later does not recompute them.
        /// </summary>
        private bool _skipSessions;
        private bool _skipTournamentInfo;
        private bool _skipRebuys;

        private TournamentInfoRepository _tournInfoRepo;
        private TimeSpan _sessionLength;
        private DateTime _lastPlayedTime;

        /// <summary>
        /// Rebuys and tournaments are looked at in tournament reports only; a condition at its
        /// default is skipped.
        /// </summary>
        public ReportFilterHelper(ReportFilter reportFilter, PlayerStatisticsData playerStatsData, bool isTourney)
        {
            _reportFilter = reportFilter;
            _playerStatsData = playerStatsData;
            _searchForRebuys = isTourney;
            _tournInfoRepo = new TournamentInfoRepository();
            _skipSessions = reportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.IsZeroToInf;
            _skipTournamentInfo = reportFilter.TournamentInfoFilter.HitsAllTournaments();
            _skipRebuys = reportFilter.IsRebuysRangeDefault;
        }

        public ReportFilter ReportFilter
        {
            get { return _reportFilter; }
            set { _reportFilter = value; }
        }

        public bool ProcessReportHandData(ReportHandData data)
        {
            if (!_skipSessions)
            {
                // The session clock advances for every hand, including hands rejected below. On
                // the first call _lastPlayedTime is DateTime.MinValue, so the gap exceeds the
                // limit and the session restarts at zero.
                if (data.Date - _lastPlayedTime > SessionsHelper.MaxInactiveIntervalInSession)
                {
                    _sessionLength = TimeSpan.Zero;
                }
                else
                {
                    _sessionLength += data.Date - _lastPlayedTime;
                }

                _lastPlayedTime = data.Date;
            }

            if (_searchForRebuys)
            {
                // A tournament with no summary counts as zero rebuys.
                if (!_skipRebuys &&
                    !ReportFilter.RebuysRange.Contains(_playerStatsData.TournamentSummaries.GetSummary(data.TournamentId)?.RebuysCount ?? 0, 1e-5))
                    return false;

                if (!_skipTournamentInfo)
                {
                    // If no tournament info is found for the hand's tournament, the hand fails
                    // whenever this condition is active.
                    var tournInfo = _tournInfoRepo.Get(data.TournamentId);
                    if (tournInfo == null || !ReportFilter.TournamentInfoFilter.Hits(tournInfo))
                        return false;
                }
            }

            // Session length is compared in minutes, and only after every other hand condition has
            // passed.
            return ReportFilter.ReportHandDataFilter.Hits(data) && (_skipSessions || ReportFilter.ReportHandDataFilter.CurrentSessionLengthMinutes.Contains(_sessionLength.TotalMinutes, 1e-5));
        }
    }
}
