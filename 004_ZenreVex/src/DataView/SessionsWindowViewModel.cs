/*
 * View model for a sessions window that shows either cash or tournament sessions for one chosen
 * player or alias over a date range. The constructor restores the last date range, tab and
 * selection from ConfigSessions and starts loading. Choices from the player dialog and changes to
 * the date range are saved back to ConfigSessions and start a reload. A load fetches player data
 * once, hands it to both session view models, and loads only the one on screen. The other is
 * marked unloaded, so it loads on first switch to its tab.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class SessionsWindowViewModel : global::Common.ObservableObject, IPlayerDialogObserver, IDisposable
    {
        #region private members

        private PlayersRepository m_playersRepository;

        private ReportDateRangeViewModel m_dateRange;
        private CashSessionsViewModel m_cashSession;
        private TournamentSessionsViewModel m_tourneySession;
        private PlayerDialogViewModel m_playerDialog;
        private NavigationMenuViewModel m_navigationMenu;
        private bool m_isLoading;
        private bool m_isTourneysMode;

        #endregion


        #region properties

        public ReportDateRangeViewModel DateRange
        {
            get { return m_dateRange; }
            set
            {
                m_dateRange = value;
                RaisePropertyChanged("DateRange");
            }
        }

        public CashSessionsViewModel CashSessions
        {
            get { return m_cashSession; }
            set
            {
                m_cashSession = value;
                RaisePropertyChanged("CashSessions");
            }
        }

        public TournamentSessionsViewModel TournamentSessions
        {
            get { return m_tourneySession; }
            set
            {
                m_tourneySession = value;
                RaisePropertyChanged("TournamentSessions");
            }
        }

        public PlayerDialogViewModel PlayerDialog
        {
            get { return m_playerDialog; }
            set
            {
                m_playerDialog = value;
                RaisePropertyChanged("PlayerDialog");
            }
        }

        public NavigationMenuViewModel NavigationMenu
        {
            get { return m_navigationMenu; }
            set
            {
                m_navigationMenu = value;
                RaisePropertyChanged("NavigationMenu");
            }
        }

        public bool IsLoading
        {
            get { return m_isLoading; }
            set
            {
                m_isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        public bool IsTourneysMode
        {
            get { return m_isTourneysMode; }
            set
            {
                // Only a real change acts, so setting the same value neither reloads nor saves the
                // tab. SelectedSessions is raised too, since it is derived from this flag.
                if(m_isTourneysMode != value)
                {
                    m_isTourneysMode = value;
                    RaisePropertyChanged("IsTourneysMode");
                    RaisePropertyChanged("SelectedSessions");
                    LoadSelectedSessions();
                }
            }
        }

        /// <summary>
        /// True gives TournamentSessions and false gives CashSessions, so callers always get the
        /// list on screen.
        /// </summary>
        public ISessionsViewModel SelectedSessions
        {
            get
            {
                if(IsTourneysMode)
                {
                    return TournamentSessions;
                }

                return CashSessions;
            }
        }

        #endregion


        /// <summary>
        /// Opens on the player or alias, tab and dates chosen last time.
        /// </summary>
        public SessionsWindowViewModel()
        {
            m_playersRepository = global::Common.Workflow.Get<PlayersRepository>();
            DateRange = new ReportDateRangeViewModel(ConfigSessions.I.DateRange);
            // Date edits reach the session lists only through this handler, which saves the range
            // and reloads.
            DateRange.DateRangeChaged += DateRange_OnDateRangeChaged;
            CashSessions = new CashSessionsViewModel { ReportDateRange = DateRange.GetModel() };
            TournamentSessions = new TournamentSessionsViewModel { ReportDateRange = DateRange.GetModel() };
            PlayerDialog = new PlayerDialogViewModel(this);
            NavigationMenu = new NavigationMenuViewModel();
            // The field is set directly rather than through the property, so restoring the tab
            // neither loads sessions nor saves config before a player is chosen.
            m_isTourneysMode = ConfigSessions.I.IsTourniesSessionsSelected;

            // An alias id of 0 means none is stored. A stored alias wins over a stored player, and
            // both are passed on as an IPlayersProvider.
            PlayerAlias alias = ConfigSessions.I.LastSelectedAliasId != 0 ? ConfigSessions.I.LastSelectedAliasId.GetEntity<PlayerAlias>() : null;
            if (alias != null)
                LoadInternalAsync(alias);
            else if (ConfigSessions.I.LastSelectedPlayer.HasValue)
                LoadInternalAsync(ConfigSessions.I.LastSelectedPlayer.Value);
        }

        #region public methods

        /// <summary>
        /// As async void, callers do not wait for the load, and an exception rethrown here goes to
        /// the synchronization context rather than to the caller.
        /// </summary>
        private async void LoadInternalAsync(IPlayersProvider playersProvider)
        {
            try
            {
                IsLoading = true;
                var psData = await AliasHelper.GetPlayersPsdAsync(playersProvider.GetPlayers().ToList());
                IsLoading = false;

                // With no data, the session view models keep whatever player and data they had
                // before.
                if (psData == null)
                {
                    return;
                }

                CashSessions.Psd = psData;
                // Both lists are marked unloaded so the one not on screen reloads for the new
                // player when its tab is opened.
                CashSessions.IsLoaded = false;
                TournamentSessions.IsLoaded = false;
                TournamentSessions.Psd = psData;

                CashSessions.Players = playersProvider;
                TournamentSessions.Players = playersProvider;

                // A player with tournament data but no cash data is switched to the tournament
                // tab. Going through the property also runs LoadSelectedSessions and saves that
                // tab.
                if (psData.HasCashDatas() == false && psData.HasTourneyDatas() == true)
                {
                    IsTourneysMode = true;
                }

                await SelectedSessions.Load();
            }
            catch (Exception e)
            {
                throw;
            }
        }

        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // The other selection is cleared, with 0 for the alias id, so the constructor restores
            // this alias next time.
            ConfigSessions.I.LastSelectedAliasId = alias.Id;
            ConfigSessions.I.LastSelectedPlayer = null;
            ConfigSessions.I.Save();

            LoadInternalAsync(alias);
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            // The alias id is reset to 0 so the constructor falls back to this player next time.
            ConfigSessions.I.LastSelectedPlayer = player;
            ConfigSessions.I.LastSelectedAliasId = 0;
            ConfigSessions.I.Save();

            LoadInternalAsync(player);
        }

        private async void DateRange_OnDateRangeChaged(ReportDateRange dateRange)
        {
            try
            {
                ConfigSessions.I.DateRange = dateRange;
                ConfigSessions.I.Save();

                // Both lists are invalidated, but only the visible one reloads now, and the other
                // reloads when its tab is opened.
                CashSessions.IsLoaded = false;
                TournamentSessions.IsLoaded = false;
                CashSessions.ReportDateRange = dateRange;
                TournamentSessions.ReportDateRange = dateRange;

                await SelectedSessions.Load();
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Runs from the IsTourneysMode setter once the mode has changed. It loads the newly
        /// selected list only if stale, then saves the tab choice.
        /// </summary>
        private async void LoadSelectedSessions()
        {
            try
            {
                if(SelectedSessions.IsLoaded == false)
                {
                    await SelectedSessions.Load();
                }

                ConfigSessions.I.IsTourniesSessionsSelected = IsTourneysMode;
                ConfigSessions.I.Save();
            }
            catch (Exception e)
            {
                throw;
            }
        }

        /// <summary>
        /// Only the two session view models are disposed here, and the other child view models are
        /// left as they are.
        /// </summary>
        public void Dispose()
        {
            CashSessions?.Dispose();
            TournamentSessions?.Dispose();
        }

        #endregion
    }
}
