/*
 * Builds the session lists of the sessions window. Load filters the selected player's hands on a
 * worker thread, first by the date range and then by the active report filter. It groups them with
 * SessionsHelper.GetSessions and turns each group into a SessionViewModel. It then refills
 * Sessions after the await. The cash and tournament subclasses differ only in which hand list they
 * read. A change of report filter clears IsLoaded and loads again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using ZenreVex.DataModel;
using ZenreVex.DataView.Reports;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// One tab of the sessions window: the sessions of the selected player (Psd) in the date
    /// range, loaded on demand.
    /// </summary>
    public interface ISessionsViewModel : IDisposable
    {
        PlayerStatisticsData Psd { get; set; }
        IPlayersProvider Players { get; set; }
        ReportDateRange ReportDateRange { get; set; }
        bool IsLoaded { get; set; }
        Task Load();
    }

    /// <summary>
    /// One session: the hands less than SessionsHelper.MaxInactiveIntervalInSession apart.
    /// </summary>
    public class SessionViewModel
    {
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int HandsCount { get; set; }
        public double NetWon { get; set; }
        public double NetWonInBB { get; set; }
        public int TournamentsCount { get; set; }

        /// <summary>
        /// Taken from the first and last hand, so a session of one hand lasts zero.
        /// </summary>
        public TimeSpan Duration => End - Start;

        /// <summary>
        /// Big blinds won per 100 hands.
        /// </summary>
        public double WinRate => HandsCount == 0 ? 0 : NetWonInBB * 100 / HandsCount;

        /// <summary>
        /// The hands must not be empty, since First throws on an empty list; Start and End take the
        /// first and last hand as they come. Tournaments are counted by distinct id among
        /// tournament hands. A session of 200 hands won 10 BB has a WinRate of 5.
        /// </summary>
        public static SessionViewModel FromHands(List<ReportHandData> hands)
        {
            return new SessionViewModel
            {
                Start = hands.First().Date,
                End = hands.Last().Date,
                HandsCount = hands.Count,
                NetWon = hands.Sum(x => x.AmountWon),
                NetWonInBB = hands.Sum(x => x.AmountWonInBB),
                TournamentsCount = hands.Where(x => x.IsTourney).Select(x => x.TournamentId).Distinct().Count()
            };
        }
    }

    /// <summary>
    /// Sessions of cash hands or of tournament hands, of the hands in the date range that its
    /// report filter keeps; a change of the filter loads them again.
    /// </summary>
    public abstract class SessionsViewModelBase : global::Common.ObservableObject, ISessionsViewModel, IReportFiltersStateChangedObserver
    {
        private bool _isLoaded;

        protected SessionsViewModelBase()
        {
            ReportFilterState = new ReportFilterStateViewModel(this);
        }

        public ReportFilterStateViewModel ReportFilterState { get; }

        public PlayerStatisticsData Psd { get; set; }
        public IPlayersProvider Players { get; set; }
        /// <summary>
        /// Both ends are null, so every date is kept until a range is set.
        /// </summary>
        public ReportDateRange ReportDateRange { get; set; } = new ReportDateRange();

        public ObservableCollection<SessionViewModel> Sessions { get; } = new ObservableCollection<SessionViewModel>();

        public bool IsLoaded
        {
            get { return _isLoaded; }
            set
            {
                _isLoaded = value;
                RaisePropertyChanged();
            }
        }

        protected abstract IEnumerable<ReportHandData> GetHands(PlayerReportData reportData);

        public async Task Load()
        {
            // With no player, the list is empty but IsLoaded is still set at the end.
            List<SessionViewModel> sessions = Psd == null
                ? new List<SessionViewModel>()
                : await Task.Run(() =>
                {
                    List<ReportHandData> hands;
                    // With no filter applied, a default ReportFilter keeps every hand. The last
                    // argument tells the helper whether these are tournament sessions.
                    var filter = new ReportFilterHelper(ReportFilterState.ActiveFilter ?? new ReportFilter(), Psd, this is TournamentSessionsViewModel);
                    // The lock covers only the reading of the report data, and ToList copies the
                    // hands inside it, so the enumeration finishes before the lock is released.
                    lock (Psd.ReportData.LockObject)
                    {
                        hands = GetHands(Psd.ReportData).Where(x => ReportDateRange.Hits(x.Date) && filter.ProcessReportHandData(x)).ToList();
                    }

                    // Grouping works on the copied list, outside the lock.
                    return SessionsHelper.GetSessions(hands).Select(SessionViewModel.FromHands).ToList();
                });

            // This runs after the await, so the worker never touches the collection.
            Sessions.Clear();
            foreach (SessionViewModel session in sessions)
                Sessions.Add(session);
            IsLoaded = true;
        }

        public async void OnReportFiltersStateChanged(ReportFiltersStateInfo state, bool silent)
        {
            // Cleared first, so the view shows the list as not loaded until the new load
            // completes.
            IsLoaded = false;
            await Load();
        }

        public void Dispose()
        {
            // Only the session list is cleared.
            Sessions.Clear();
        }
    }

    public class CashSessionsViewModel : SessionsViewModelBase
    {
        protected override IEnumerable<ReportHandData> GetHands(PlayerReportData reportData)
        {
            return reportData.CashDatas;
        }
    }

    public class TournamentSessionsViewModel : SessionsViewModelBase
    {
        protected override IEnumerable<ReportHandData> GetHands(PlayerReportData reportData)
        {
            return reportData.TourneysDatas;
        }
    }
}
