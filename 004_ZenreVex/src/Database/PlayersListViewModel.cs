/*
 * Keeps a players list for the UI in step with the player, alias and statistics repositories, in
 * either cash or tournament mode. Every reload goes through _UpdatePlayers: it takes a filter
 * built from the saved filter for the current mode, builds view models on a worker task from alias
 * entries and then from every stored player, and swaps in a new ListCollectionView. A single-slot
 * semaphore lets only one reload run at a time, and a shared cancellation source and the
 * statistics-cleared flag stop a running reload from publishing its result. Filter changes, mode
 * switches, new hands, tournament summaries, alias edits, note edits and repository counts either
 * start a reload or only set IsRefreshRequired. A separate search path fills FoundPlayers from the
 * text typed in the search box.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using Common;
using ZenreVex.BackgroundEventOccured;
using ZenreVex.Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

#endregion

namespace ZenreVex.Database
{
    /// <summary>
    /// Exposes two result sets: FilteredPlayers/FilteredPlayersView for the normal list and
    /// FoundPlayers/FoundPlayersView for search results, plus flags the view binds to.
    /// </summary>
    public class PlayersListViewModel : ObservableObject, ISearchBoxObserver
    {
        #region Private Members

        /// <summary>
        /// Replaced at the start of each reload that passes the loaded checks. The filtering loop
        /// and the publish step read this field, and ReloadPlayersDueToStatisticsFallen cancels it.
        /// </summary>
        private CancellationTokenSource _cts;

        [NotNull]
        private readonly PlayersRepository _playersRepository;

        [NotNull]
        private readonly PlayersBaseStatsRepository _playerBaseStatsRepository;

        [NotNull]
        private readonly PlayerNotesProvider _notesProvider;

        /// <summary>
        /// Public static and mutable; any change affects every instance.
        /// </summary>
        public static int MaxPlayersToShow = 200;

        [NotNull]
        private Repository<PlayerAlias> _playerAliaseRepository;

        [NotNull]
        private ObservableCollection<PlayerInListViewModel> _filteredPlayers;

        [CanBeNull]
        private ListCollectionView _filteredPlayersView;

        /// <summary>
        /// Stays null until the first search completes, and is cleared again when statistics are
        /// cleared.
        /// </summary>
        [CanBeNull]
        private ObservableCollection<PlayerInListViewModel> _foundPlayers;

        [CanBeNull]
        private ListCollectionView _foundPlayersView;

        [NotNull]
        private SearchBoxViewModel _searchBox;

        [UsedImplicitly]
        private int _playersCount;

        [UsedImplicitly]
        private bool _hasPlayers;

        [UsedImplicitly]
        private bool _isSearching;

        [UsedImplicitly]
        private bool _isUpdatingPlayers;

        [UsedImplicitly]
        private bool _isRefreshRequired;

        [UsedImplicitly]
        private PlayersCashFilterViewModel _cashFilter;

        [UsedImplicitly]
        private PlayersTournamentsFilterViewModel _tournamentsFilter;

        /// <summary>
        /// While true, _UpdatePlayers and both filter-changed handlers skip reloading. It is set
        /// only for the span of ReloadPlayersDueToStatisticsFallen.
        /// </summary>
        [UsedImplicitly]
        public bool _isProcessingStatiscsCleared;

        [UsedImplicitly]
        private bool _isInCashMode;

        [UsedImplicitly]
        private string _sortingColumnId;

        [UsedImplicitly]
        private bool _isExpanded;

        [UsedImplicitly]
        private bool _toSortInUIThread;

        [CanBeNull]
        private ICommand _openPlayersPopupCommand;

        [CanBeNull]
        private ICommand _refreshCommand;

        /// <summary>
        /// Created with a count of 1, so a second _UpdatePlayers call waits at WaitAsync until the
        /// running one releases it. Overlapping reloads therefore run one after another rather than
        /// in parallel.
        /// </summary>
        [NotNull]
        private readonly SemaphoreSlim _updateSemaphore;

        #endregion

        #region Properties

        public ObservableCollection<PlayerInListViewModel> FilteredPlayers
        {
            get { return _filteredPlayers; }
            set { _filteredPlayers = value; }
        }

        public ListCollectionView FilteredPlayersView
        {
            get { return _filteredPlayersView; }
            set
            {
                _filteredPlayersView = value;
                RaisePropertyChanged("FilteredPlayersView");
            }
        }

        public ObservableCollection<PlayerInListViewModel> FoundPlayers
        {
            get { return _foundPlayers; }
            set { _foundPlayers = value; }
        }

        public ListCollectionView FoundPlayersView
        {
            get { return _foundPlayersView; }
            set
            {
                _foundPlayersView = value;
                RaisePropertyChanged("FoundPlayersView");
            }
        }

        public SearchBoxViewModel SearchBox
        {
            get { return _searchBox; }
            set
            {
                _searchBox = value;
                RaisePropertyChanged("SearchBox");
            }
        }

        /// <summary>
        /// Holds the repository's total player count, not the filtered count. Setting it also
        /// recomputes HasPlayers, so 0 gives false and 5 gives true.
        /// </summary>
        public int PlayersCount
        {
            get { return _playersCount; }
            set
            {
                _playersCount = value;
                HasPlayers = PlayersCount > 0;
                RaisePropertyChanged("PlayersCount");
            }
        }

        public bool HasPlayers
        {
            get { return _hasPlayers; }
            set
            {
                _hasPlayers = value;
                RaisePropertyChanged("HasPlayers");
            }
        }

        public bool IsSearching
        {
            get { return _isSearching; }
            set
            {
                _isSearching = value;
                RaisePropertyChanged("IsSearching");
            }
        }

        public bool IsUpdatingPlayers
        {
            get { return _isUpdatingPlayers; }
            set
            {
                _isUpdatingPlayers = value;
                RaisePropertyChanged("IsUpdatingPlayers");
            }
        }

        public bool IsRefreshRequired
        {
            get { return _isRefreshRequired; }
            set
            {
                _isRefreshRequired = value;
                RaisePropertyChanged("IsRefreshRequired");
            }
        }

        public PlayersCashFilterViewModel CashFilter
        {
            get { return _cashFilter; }
            set
            {
                _cashFilter = value;
                RaisePropertyChanged("CashFilter");
            }
        }

        public PlayersTournamentsFilterViewModel TournamentsFiter
        {
            get { return _tournamentsFilter; }
            set
            {
                _tournamentsFilter = value;
                RaisePropertyChanged("TournamentsFiter");
            }
        }

        /// <summary>
        /// Switching the mode also switches the sort column: true selects "HandsCash" and false
        /// selects "HandsTournaments".
        /// </summary>
        public bool IsInCashMode
        {
            get { return _isInCashMode; }
            set
            {
                _isInCashMode = value;
                RaisePropertyChanged("IsInCashMode");
                SortingColumnId = value ? "HandsCash" : "HandsTournaments";
            }
        }

        public string SortingColumnId
        {
            get { return _sortingColumnId; }
            set
            {
                _sortingColumnId = value;
                // The change notification is raised through DispatcherHelper.InvokeIfNotSTA at
                // Normal priority, not directly like the other setters.
                DispatcherHelper.InvokeIfNotSTA(RaiseSortingColumnIdPropertyChanged,
                    System.Windows.Threading.DispatcherPriority.Normal);
            }
        }

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // The config is written only when the value actually differs. Setting the same
                // value still raises PropertyChanged but does no save.
                bool changed = _isExpanded != value;
                _isExpanded = value;
                if (changed)
                {
                    ConfigPlayersList.I.IsExpanded = value;
                    ConfigPlayersList.I.Save();
                }
                RaisePropertyChanged("IsExpanded");
            }
        }

        public bool ToSortInUIThread
        {
            get { return _toSortInUIThread; }
            set
            {
                _toSortInUIThread = value;
                RaisePropertyChanged("ToSortInUIThread");
            }
        }

        [CanBeNull]
        public ICommand OpenPlayersPopupCommand
        {
            get { return _openPlayersPopupCommand; }
            set { _openPlayersPopupCommand = value; }
        }

        [CanBeNull]
        public ICommand RefreshCommand
        {
            get { return _refreshCommand; }
            set { _refreshCommand = value; }
        }

        public ICommand SwitchToCashModeCommand
        {
            // Each read of the property builds a new RelayCommand. Its CanExecute allows the
            // switch only while the list is in tournament mode.
            get { return new RelayCommand(ExecuteSwitchToCashMode, CanSwitchToCashMode); }
        }

        public RelayCommand<PlayerInListViewModel> OpenMainPopupCommand
        {
            get { return new RelayCommand<PlayerInListViewModel>(OpenMainPopupPlayerStatisticsExecute); }
        }

        public ICommand SwitchToTrnyModeCommand
        {
            get { return new RelayCommand(ExecuteSwitchToTrnyMode, CanSwitchToTrnyMode); }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Persists the mode choice before deciding whether to reload. With both saved filters at
        /// default, the player set does not depend on the mode, so only the mode and sorting column
        /// change. Otherwise the list is rebuilt and sorted with the filter of the new mode.
        /// </summary>
        private void ExecuteSwitchToTrnyMode()
        {
            IsInCashMode = false;
            ConfigPlayersList.I.IsCashSelected = false;
            // save 
            ConfigPlayersList.I.Save();

            if (ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() == false ||
                ConfigPlayersList.I.PlayersCashFilter.IsDefault() == false)
                _UpdatePlayers(GetActualPlayersFilterFunc(), true);
        }

        /// <summary>
        /// Clears the search state and text, then starts a reload with the active filter. The
        /// reload is not awaited, so IsRefreshRequired is cleared as soon as the reload has been
        /// started.
        /// </summary>
        public async void RefreshExecute()
        {
            IsSearching = false;
            SearchBox.SearchedText = null;
            _UpdatePlayers(GetActualPlayersFilterFunc());
            IsRefreshRequired = false;
        }

        /// <summary>
        /// Returns null when the filter for the current mode is at default; _FilterPlayers then
        /// keeps every player. The lambda reads ConfigPlayersList.I each time it runs, so it uses
        /// whatever filter is saved at that moment. For example, in cash mode with a non-default
        /// cash filter, it becomes x =&gt; x.HitsFilter(cash filter).
        /// </summary>
        private Func<PlayerInListViewModel, bool> GetActualPlayersFilterFunc()
        {
            return 
                IsInCashMode ?
                    ConfigPlayersList.I.PlayersCashFilter.IsDefault() ? 
                        null : 
                        x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter) :
                    ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() ? 
                        null : 
                        x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter);
        }

        /// <summary>
        /// Mirror of ExecuteSwitchToTrnyMode for cash mode, with the same rule that a reload
        /// happens only if either saved filter is non-default.
        /// </summary>
        private void ExecuteSwitchToCashMode()
        {
            IsInCashMode = true;
            ConfigPlayersList.I.IsCashSelected = true;
            ConfigPlayersList.I.Save();

            if (ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault() == false ||
                ConfigPlayersList.I.PlayersCashFilter.IsDefault() == false)
                _UpdatePlayers(GetActualPlayersFilterFunc(), true);
        }

        /// <summary>
        /// Always saves the new tournament filter. The list is reloaded only in tournament mode and
        /// outside statistics clearing, so editing the filter of the inactive mode just stores it.
        /// The reload is unsorted, and a default filter passes null so every player is kept.
        /// </summary>
        private void OnTournamentsFilterChanged(PlayersTournametnsFilter x)
        {
            LogSessions.Main.EnterMethod("PlayerListViewModel.OnTournamentsFilterChanged");
            ConfigPlayersList.I.PlayersTournamentsFilter = x;

            ConfigPlayersList.I.Save();
            if (!IsInCashMode && !_isProcessingStatiscsCleared)
                _UpdatePlayers(x.IsDefault() ? null : (Func<PlayerInListViewModel, bool>) (x1 => x1.HitsFilter(x)), false);
            LogSessions.Main.LeaveMethod("PlayerListViewModel.OnTournamentsFilterChanged");
        }

        /// <summary>
        /// Cash counterpart of OnTournamentsFilterChanged. It saves always and reloads only in cash
        /// mode, outside statistics clearing, without sorting.
        /// </summary>
        private void OnCashFilterChanged(PlayersCashFilter x)
        {
            LogSessions.Main.EnterMethod("PlayerListViewModel.OnCashFilterChanged");
            ConfigPlayersList.I.PlayersCashFilter = x;

            ConfigPlayersList.I.Save();
            if (IsInCashMode && !_isProcessingStatiscsCleared)
                _UpdatePlayers(x.IsDefault() ? 
                        null : 
                        (Func<PlayerInListViewModel, bool>) (x1 => x1.HitsFilter(x)), 
                    false);
            LogSessions.Main.LeaveMethod("PlayerListViewModel.OnCashFilterChanged");
        }

        /// <summary>
        /// Async void, so callers cannot await it and each call returns at the first await. The
        /// filter runs on a worker task, and the result is published only if the run was not
        /// cancelled. The statistics-cleared flag is checked three times: before waiting, after the
        /// semaphore is acquired, and after filtering. This is because clearing can begin while
        /// this method is suspended.
        /// </summary>
        async void _UpdatePlayers([CanBeNull] Func<PlayerInListViewModel, bool> filterFunc = null, bool toSort = false)
        {
            LogSessions.Main.EnterMethod("PlayerListViewModel.UpdateAllPlayers");
            LogSessions.Main.LogStackTrace("StackTrace", new System.Diagnostics.StackTrace());

            if (_isProcessingStatiscsCleared)
            {
                LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
                return;
            }

            await _updateSemaphore.WaitAsync();

            // If either repository has not finished loading, the method only releases the
            // semaphore. Nothing is shown until a later event triggers another reload.
            if (_playersRepository.IsLoaded && _playerBaseStatsRepository.IsLoaded && !_isProcessingStatiscsCleared)
            {
                IsUpdatingPlayers = true;
                // A new source per run; ReloadPlayersDueToStatisticsFallen cancels whichever
                // source is current.
                _cts = new CancellationTokenSource();

                ObservableCollection<PlayerInListViewModel> players =
                    await Task.Factory.StartNew(() => _FilterPlayers(filterFunc, toSort));

                if (!_cts.IsCancellationRequested && !_isProcessingStatiscsCleared)
                {
                    FilteredPlayers = players;
                    // ToSortInUIThread is set to false before the new view is assigned and back to
                    // true afterwards. Listeners therefore see a change to true after each sorted
                    // reload.
                    if (toSort)
                        ToSortInUIThread = false;

                    // With an empty player repository, the view is built over a new empty list
                    // instead of FilteredPlayers.
                    if (_playersRepository.GetPlayersCount() > 0)
                    {
                        LogSessions.Main.LogMessage(
                            $"Setting FilteredPlayersView. Count = {FilteredPlayers.Count}");
                        FilteredPlayersView = new ListCollectionView(FilteredPlayers);
                    }
                    else
                    {
                        LogSessions.Main.LogMessage(
                            $"Setting FilteredPlayerView. Count = 0, because _playersRepository.GetPlayersCount() == 0 and FilteredPlayers.Count = {FilteredPlayers.Count}");
                        FilteredPlayersView = new ListCollectionView(new List<PlayerInListViewModel>());
                    }

                    if (toSort)
                    {
                        ToSortInUIThread = true;
                    }
                    PlayersCount = _playersRepository.PlayersCount;
                }
                IsUpdatingPlayers = false;
            }

            _updateSemaphore.Release();
            LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
        }

        /// <summary>
        /// Runs on the worker task started by _UpdatePlayers. It stops taking players as soon as
        /// the current cancellation source is cancelled and returns what was gathered up to then.
        /// </summary>
        private ObservableCollection<PlayerInListViewModel> _FilterPlayers(
            [CanBeNull] Func<PlayerInListViewModel, bool> filterFunc, bool toSort)
        {
            var filteredPlayers = new List<PlayerInListViewModel>();
            foreach (PlayerInListViewModel player in GetPlayersFromDbInMemory())
            {
                if (_cts.IsCancellationRequested)
                    break;

                if (filterFunc == null || filterFunc(player))
                    filteredPlayers.Add(player);
            }

            if (toSort)
            {
                // The sort keys are negated hand counts for the current mode. With 50, 300 and 10
                // hands the keys are -50, -300 and -10, so an ascending order by key lists the
                // 300-hand player first.
                if (IsInCashMode)
                    filteredPlayers.SortBy(x => -x.HandsData.WinningsSummary.CashWinData.HandsCount);
                else
                    filteredPlayers.SortBy(
                        x => -x.HandsData.WinningsSummary.TournamentsWinData.HandsCount);
            }
            return filteredPlayers.ToObservableCollection();
        }

        /// <summary>
        /// A lazy sequence: alias entries come first, then one entry for every stored player, built
        /// only as the consumer iterates. Alias entries with no hands are left out. The alias list
        /// is copied with ToList before looping.
        /// </summary>
        private IEnumerable<PlayerInListViewModel> GetPlayersFromDbInMemory()
        {
            IEnumerable<Model.PlayerAlias> allAliases = _playerAliaseRepository.ListObjects.ToList();
            foreach (PlayerAlias a in allAliases)
            {
                PlayerInListViewModel player = _GetPlayerFromAlias(a);
                if (player != null)
                    yield return player;
            }

            IEnumerable<PlayerHandsData> allPlayerslistFromDb = _playersRepository.GetAllPlayers();
            foreach (PlayerInListViewModel playerViewModel in _GetPlayersFromPlayerHandDatalist(allPlayerslistFromDb))
            {
                yield return playerViewModel;
            }
        }

        /// <summary>
        /// Merges the hand data and base stats of each nickname/room in the alias into one
        /// PlayerHandsData tagged with the alias id. Members not found in the player repository are
        /// skipped. If none of them has hands, for example two nicknames that are both absent, it
        /// returns null.
        /// </summary>
        private PlayerInListViewModel _GetPlayerFromAlias([NotNull] PlayerAlias alias)
        {
            if (alias == null)
                throw new ArgumentNullException(nameof(alias));

            var playerHandsData = new PlayerHandsData {AliasId = alias.Id};
            var playerBaseStats = new BaseStats();
            foreach (NicknameRoom nicknameRoom in alias.GetPlayers())
            {
                PlayerHandsData temp = _playersRepository.GetPlayer(nicknameRoom);
                if (temp == null)
                    continue;

                playerHandsData.Add(temp);
                playerBaseStats.Add(_playerBaseStatsRepository.Get(nicknameRoom.Nickname, nicknameRoom.Room));
            }

            return
                playerHandsData.HandsCount > 0 ?
                    new PlayerInListViewModel(playerHandsData, playerBaseStats, false) :
                    null;
        }

        public void OnSearchStarted()
        {
            IsSearching = true;
        }

        public void OnSearchCompleted()
        {
            IsSearching = false;
        }

        /// <summary>
        /// Runs the search on a worker task and then builds FoundPlayersView over the result.
        /// IsUpdatingPlayers stays true for the duration, which makes alias events set
        /// IsRefreshRequired instead of reloading.
        /// </summary>
        public async void OnSearchedTextChanged([NotNull] string searchedText)
        {
            IsUpdatingPlayers = true;
            FoundPlayers = await Task.Factory.StartNew(() => _SearchPlayers(searchedText));
            FoundPlayersView = new ListCollectionView(FoundPlayers);
            IsUpdatingPlayers = false;
        }

        /// <summary>
        /// Matches the text against alias names and against stored player titles with no result
        /// limit (int.MaxValue). Aliases with no hands are dropped by the NotNull step.
        /// </summary>
        private ObservableCollection<PlayerInListViewModel> _SearchPlayers(string searchedText)
        {
            var played =
                SearchHelper.SearchByContain(searchedText, _playerAliaseRepository.ListObjects.ToList(), x => x.Name, int.MaxValue)
                    .Select(x => _GetPlayerFromAlias(x))
                    .NotNull();

            IEnumerable<PlayerInListViewModel> foundPlayedFromDb = _GetPlayersFromPlayerHandDatalist(
                SearchHelper.SearchByContain(searchedText, _playersRepository.GetAllPlayers(), x => x.PlayerTitle, int.MaxValue));

            // Union drops items equal under the default equality comparer of
            // PlayerInListViewModel, keeping alias matches ahead of player matches.
            return played
                .Union(foundPlayedFromDb)
                .ToObservableCollection();
        }

        private IEnumerable<PlayerInListViewModel> _GetPlayersFromPlayerHandDatalist(
            IEnumerable<PlayerHandsData> players)
        {
            return players.Select(_GetPlayerFromPlayerHandData);
        }

        /// <summary>
        /// The flag is raised first, so the filter resets below and any reload waiting on the
        /// semaphore do not rebuild the list. The current reload is cancelled and both result sets
        /// are emptied. PlayersCount drops to 0, which also lets _PlayersCountChanged reload
        /// automatically once players reappear.
        /// </summary>
        private void ReloadPlayersDueToStatisticsFallen()
        {
            _isProcessingStatiscsCleared = true;
            _cts?.Cancel();
            FoundPlayers = null;
            FoundPlayersView = null;
            FilteredPlayers = null;
            FilteredPlayersView = null;
            IsSearching = false;
            PlayersCount = 0;
            CashFilter.ResetExecute();
            TournamentsFiter.ResetExecute();
            _isProcessingStatiscsCleared = false;
        }

        /// <summary>
        /// Returns early for an alias key whose alias id is not a valid entity id. Statistics are
        /// loaded on a worker task, and a null result throws InvalidOperationException. Because the
        /// method is async void, that exception is not returned to the command caller.
        /// </summary>
        private async void OpenMainPopupPlayerStatisticsExecute([NotNull] PlayerInListViewModel player)
        {
            LogSessions.UserActions.LogMessage("User opens main popup from players' list \"{0}\", {1}",
                player.PlayerAliasKey.SinglePlayer.Nickname, player.PlayerAliasKey.SinglePlayer.Room);

            if (player.PlayerAliasKey.IsAlias &&
                !MultyEntityExtensions.IsValidEntityId<PlayerAlias>(player.PlayerAliasKey.AliasId))
                return;

            var g =
                await
                Task<PlayerStatisticsData>.Factory.StartNew(() => PsdCacheHelper.GetPsd(player.PlayerAliasKey));
            if (g == null)
                throw new InvalidOperationException("no data on the player");

            // GetMajorGameType is tried first with !IsInCashMode. If that yields null, it is tried
            // again with IsInCashMode.
            GameTypeOption gameType = g.GetMajorGameType(!IsInCashMode);
            if (gameType == null)
                gameType = g.GetMajorGameType(IsInCashMode);

            // When the license answer, its subscription info or the IsSymmetric value is null,
            // isSymmetric ?? false gives false, so preflop charts are restricted.
            bool? isSymmetric = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor)?.IsSymmetric;
            var context = new StatisticsViewContext
            {
                IsOpenedFromPlayersList = true,
                IsPreflopChartsRestricted = !(isSymmetric ?? false)
            };

            StatisticsPopupService.ShowMainPopup(player.PlayerAliasKey, gameType, context, null, g, false);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// The semaphore and the cancellation source must exist before the closing _UpdatePlayers
        /// call, which uses both. The saved mode is used when present; otherwise cash mode is
        /// chosen when the repository reports more cash hands than tournament hands. The first load
        /// is sorted, and does nothing if the repositories are not loaded yet.
        /// </summary>
        public PlayersListViewModel([NotNull] PlayersRepository playersRepository, [NotNull] PlayersBaseStatsRepository playerBaseStatsRepository, [NotNull] PlayerNotesProvider notesProvider)
        {
            _updateSemaphore = new SemaphoreSlim(1);
            RefreshCommand = new RelayCommand(RefreshExecute);
            PlayersCount = 0;
            _playersRepository = playersRepository;
            _playersRepository.ResetRefreshingState();
            _playersRepository.AnyStatRecordUpdated += _OnStatisticsUpdatedExecute;
            _playersRepository.PlayersCountChanged += _PlayersCountChanged;
            _playerBaseStatsRepository = playerBaseStatsRepository;
            _playerBaseStatsRepository.AnyStatRecordUpdated += _OnStatisticsUpdatedExecute;
            _notesProvider = notesProvider;
            _notesProvider.PlayerNotesEdited += _PlayerNotesEdited;

            FilteredPlayers = new ObservableCollection<PlayerInListViewModel>();
            CashFilter = new PlayersCashFilterViewModel();
            CashFilter.FilterChanged += OnCashFilterChanged;
            TournamentsFiter = new PlayersTournamentsFilterViewModel();
            TournamentsFiter.FilterChanged += OnTournamentsFilterChanged;

            _playerAliaseRepository = RepositoriesContainer.PlayerAliases;

            HandObserver.I.HandAdded += _handObserver_HandAdded;
            Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Subscribe(_OnTournamentSummaryAdded);
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(_OnStatisticsCleared);
            Workflow.EventAggregator.GetEvent<EntityAdded<PlayerAlias>>().Subscribe(_PlayerAliasAdded);
            Workflow.EventAggregator.GetEvent<EntityChanged<PlayerAlias>>().Subscribe(_PlayerAliasChanged);
            Workflow.EventAggregator.GetEvent<EntityRemoved<PlayerAlias>>().Subscribe(_PlayerAliasDeleted);

            LogSessions.Main.LogMessage(
                $"FilteredPlayers for {_playersRepository.TableName} : {FilteredPlayers.Count}.");

            _cts = new CancellationTokenSource();

            SearchBox = new SearchBoxViewModel(this);

            ConfigPlayersList.I.ModeChanged += I_ModeChanged;

            IsInCashMode = ConfigPlayersList.I.IsCashSelected.HasValue
                    ? ConfigPlayersList.I.IsCashSelected.Value
                    : _playersRepository.CashHandsMoreThanTournaments;

            IsExpanded = ConfigPlayersList.I.IsExpanded;
            
            _UpdatePlayers(GetActualPlayersFilterFunc(), true);
        }

        /// <summary>
        /// Re-reads the mode from config on the dispatcher and rebuilds the sorted list with the
        /// filter of that mode.
        /// </summary>
        private void I_ModeChanged(object args)
        {
            DispatcherHelper.Invoke(() =>
            {
                IsInCashMode = ConfigPlayersList.I.IsCashSelected.HasValue ?
                    ConfigPlayersList.I.IsCashSelected.Value :
                    _playersRepository.CashHandsMoreThanTournaments;
                _UpdatePlayers(GetActualPlayersFilterFunc(), true);
            },
                System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// The edited player key is not used; the whole list is rebuilt and sorted.
        /// </summary>
        private void _PlayerNotesEdited(int playerKey)
        {
            DispatcherHelper.Invoke(() =>
            {
                _UpdatePlayers(GetActualPlayersFilterFunc(), true);
            },
                System.Windows.Threading.DispatcherPriority.Normal);
        }

        private void _OnStatisticsCleared(object args)
        {
            ReloadPlayersDueToStatisticsFallen();
        }

        /// <summary>
        /// Statistic updates never reload by themselves; they only raise IsRefreshRequired so the
        /// user can refresh. The dispatcher call is skipped once the flag is already set.
        /// </summary>
        private void _OnStatisticsUpdatedExecute([CanBeNull] PlayerHandsData x)
        {
            if (!IsRefreshRequired)
                DispatcherHelper.Invoke(() => IsRefreshRequired = true,
                    System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Loads automatically only while the list is empty, no reload is running and the new count
        /// is positive. The mode is picked from the hand totals, and a tie chooses tournaments: 100
        /// tournament hands against 100 cash hands gives IsInCashMode false.
        /// </summary>
        private void _PlayersCountChanged(int playersCount)
        {
            if (PlayersCount != 0 || IsUpdatingPlayers || playersCount <= 0)
                return;

            IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;
            _UpdatePlayers(GetActualPlayersFilterFunc(), true);
            IsRefreshRequired = false;
        }

        /// <summary>
        /// New hands rebuild the list only while it shows fewer than 20 players. At 20 or more, or
        /// during a reload, the hand is ignored here and IsRefreshRequired is not set.
        /// </summary>
        private void _handObserver_HandAdded(Hand hand)
        {
            if (PlayersCount >= 20 || IsUpdatingPlayers)
                return;

            IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;
            _UpdatePlayers(GetActualPlayersFilterFunc(), true);
            IsRefreshRequired = false;
        }

        /// <summary>
        /// Same 20-player threshold as for hands, but the mode is left unchanged.
        /// </summary>
        private void _OnTournamentSummaryAdded(TournamentSummaryParseData summary)
        {
            if (PlayersCount >= 20 || IsUpdatingPlayers)
                return;

            _UpdatePlayers(GetActualPlayersFilterFunc(), true);
            IsRefreshRequired = false;
        }

        #endregion

        /// <summary>
        /// Runs the cash filter handler on the dispatcher at Normal priority.
        /// </summary>
        private void _RefreshExecute(PlayersCashFilter x)
        {
            DispatcherHelper.Invoke(() => OnCashFilterChanged(x)
                , System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Runs the tournament filter handler on the dispatcher at Normal priority.
        /// </summary>
        private void _RefreshExecute(PlayersTournametnsFilter x)
        {
            DispatcherHelper.Invoke(() => OnTournamentsFilterChanged(x)
                , System.Windows.Threading.DispatcherPriority.Normal);
        }

        [UsedImplicitly]
        private bool CanSwitchToTrnyMode()
        {
            return IsInCashMode;
        }

        [UsedImplicitly]
        private bool CanSwitchToCashMode()
        {
            return !IsInCashMode;
        }

        /// <summary>
        /// During a running reload, the change is only flagged through IsRefreshRequired rather
        /// than queued; otherwise the list is rebuilt and sorted at once. The same rule applies to
        /// alias changes and deletions below.
        /// </summary>
        private void _PlayerAliasAdded(PlayerAlias x)
        {
            if (IsUpdatingPlayers)
            {
                IsRefreshRequired = true;
                return;
            }
            _UpdatePlayers(GetActualPlayersFilterFunc(), true);
            IsRefreshRequired = false;
        }

        private void _PlayerAliasChanged(PlayerAlias x)
        {
            if (IsUpdatingPlayers)
            {
                IsRefreshRequired = true;
                return;
            }
            _UpdatePlayers(GetActualPlayersFilterFunc(), true);
            IsRefreshRequired = false;
        }

        private void _PlayerAliasDeleted(PlayerAlias x)
        {
            if (IsUpdatingPlayers)
            {
                IsRefreshRequired = true;
                return;
            }
            _UpdatePlayers(GetActualPlayersFilterFunc(), true);
            IsRefreshRequired = false;
        }

        private void RaiseSortingColumnIdPropertyChanged()
        {
            RaisePropertyChanged("SortingColumnId");
        }

        /// <summary>
        /// Pairs stored hand data with the base stats looked up by the same nickname and room,
        /// using the same false flag as the alias path.
        /// </summary>
        [NotNull]
        private PlayerInListViewModel _GetPlayerFromPlayerHandData([NotNull] PlayerHandsData player)
        {
            return new PlayerInListViewModel(player,
                _playerBaseStatsRepository.Get(player.Player.Nickname, player.Player.Room), false);
        }
    }
}
