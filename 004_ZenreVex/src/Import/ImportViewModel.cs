/*
 * Drives manual import from a chosen directory, a set of files or a side tracker database, then
 * builds statistics for the hands and tournament summaries still unbuilt, filtered by a start date
 * derived from the saved import period. Each command first runs the profiles dialog and two
 * consistency confirmations, then a light import loads hand histories into the database, then
 * BuildStatsAsync runs with the same cancellation token. Progress flows through observers wrapped
 * in ProgressViewModel instances. The boolean properties, refreshed from the database by
 * UpdateUiState, feed every command's CanExecute; one static CancellationTokenSource is replaced
 * per run and cancelled by Stop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.Extensions;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Properties;
using ZenreVex.Telemetry;

namespace ZenreVex.Import
{
    public class ImportViewModel : ObservableObject
    {
        #region Events

        /// <summary>
        /// Each event starts with an empty delegate so it can be invoked directly, without a null
        /// check, when nothing subscribes.
        /// </summary>
        public event Action FirstLightImportStarted = delegate { };
        public event Action NotFirstLightImportStarted = delegate { };
        public event Action BuildStatsAfterLightImportStarted = delegate { };
        public event Action BuildStatsWithoutLightImportStarted = delegate { };

        #endregion

        /// <summary>
        /// Builds a period label from localized root words plus suffixes chosen by LanguageHelper
        /// for the count, so the wording agrees with the number; for months = 3 the result is
        /// last-root, suffix, " 3 ", the lowercased month root, suffix.
        /// </summary>
        private string GetImportPeriodName(int months)
        {
            return string.Format("{0}{1} {2} {3}{4}",
                Properties.Common.LastRoot,
                LanguageHelper.GetNumericSuffix(months, NumericStringKeys.Last, ConfigLanguage.I.Language),
                months,
                Properties.Common.MonthRoot.ToLower(),
                LanguageHelper.GetNumericSuffix(months, NumericStringKeys.Months, ConfigLanguage.I.Language));
        }

        public ProgressViewModel BuildStatsProgress
        {
            get => _buildStatsProgress;
            set
            {
                _buildStatsProgress = value;
                RaisePropertyChanged(PropertyName(() => BuildStatsProgress));
            }
        }

        public ProgressViewModel LightImportProgress
        {
            get => _lightImportProgress;
            set
            {
                _lightImportProgress = value;
                RaisePropertyChanged(PropertyName(() => LightImportProgress));
            }
        }

        public bool IsStatsBuilt
        {
            get => _isStatsBuilt;
            set
            {
                _isStatsBuilt = value;
                RaisePropertyChanged(PropertyName(() => IsStatsBuilt));
            }
        }

        /// <summary>
        /// While the database is empty the view model listens for auto-imported hands and summaries
        /// so its flags update as soon as data arrives; once it is not empty it stops listening.
        /// </summary>
        public bool IsDatabaseEmpty
        {
            get => _isDatabaseEmpty;
            set
            {
                // Returning on an unchanged value keeps a repeated set from subscribing the same
                // handlers twice.
                if (_isDatabaseEmpty == value)
                    return;

                _isDatabaseEmpty = value;

                if (_isDatabaseEmpty)
                {
                    Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported);
                    Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>().Subscribe(OnTournamentSummaryAutoImported);
                }
                else
                {
                    Workflow.EventAggregator.GetEvent<HandAutoImported>().Unsubscribe(OnHandAutoImported);
                    Workflow.EventAggregator.GetEvent<TournamentSummaryAutoImported>()
                        .Unsubscribe(OnTournamentSummaryAutoImported);
                }

                RaisePropertyChanged(PropertyName(() => IsDatabaseEmpty));
            }
        }

        /// <summary>
        /// The first auto-imported hand marks the database non-empty, which through the setter
        /// unsubscribes both handlers, so only the first such event changes state here.
        /// </summary>
        private void OnHandAutoImported(Hand hand)
        {
            IsDatabaseEmpty = false;
            HasBuiltStatistics = true;
        }

        /// <summary>
        /// Same effect as OnHandAutoImported, for a tournament summary arriving through auto
        /// import.
        /// </summary>
        private void OnTournamentSummaryAutoImported(TournamentSummaryParseData tournamentSummaryParseData)
        {
            IsDatabaseEmpty = false;
            HasBuiltStatistics = true;
        }

        #region Properties

        private bool _isImporting;

        public bool IsImporting
        {
            get => _isImporting;
            set
            {
                _isImporting = value;
                RaisePropertyChanged(PropertyName(() => IsImporting));
            }
        }

        private bool _hasBuiltStatistics;

        public bool HasBuiltStatistics
        {
            get => _hasBuiltStatistics;
            set
            {
                _hasBuiltStatistics = value;
                RaisePropertyChanged(PropertyName(() => HasBuiltStatistics));
            }
        }

        private bool _isImportCompleted;

        public bool IsImportCompleted
        {
            get => _isImportCompleted;
            set
            {
                _isImportCompleted = value;
                RaisePropertyChanged(PropertyName(() => IsImportCompleted));
            }
        }

        private string _lightImportProgressResult;

        public string LightImportProgressResult
        {
            get => _lightImportProgressResult;
            set
            {
                _lightImportProgressResult = value;
                RaisePropertyChanged(PropertyName(() => LightImportProgressResult));
            }
        }

        private string _buildStatsProgressResult;

        public string BuildStatsProgressResult
        {
            get => _buildStatsProgressResult;
            set
            {
                _buildStatsProgressResult = value;
                RaisePropertyChanged(PropertyName(() => BuildStatsProgressResult));
            }
        }

        private bool _isStopped;

        public bool IsStopped
        {
            get => _isStopped;
            set
            {
                _isStopped = value;
                RaisePropertyChanged(PropertyName(() => IsStopped));
            }
        }

        private bool _isLightImporting;

        public bool IsLightImporting
        {
            get => _isLightImporting;
            set
            {
                _isLightImporting = value;
                RaisePropertyChanged(PropertyName(() => IsLightImporting));
            }
        }

        private bool _isBuildingStatistics;

        public bool IsBuildingStatistics
        {
            get => _isBuildingStatistics;
            set
            {
                _isBuildingStatistics = value;
                RaisePropertyChanged(PropertyName(() => IsBuildingStatistics));
            }
        }

        private bool _allowStopCommand;

        public bool AllowStopCommand
        {
            get => _allowStopCommand;
            set
            {
                _allowStopCommand = value;
                RaisePropertyChanged(PropertyName(() => AllowStopCommand));
            }
        }

        /// <summary>
        /// The period is saved as its index in AvailableImportPeriods, which equals its number of
        /// months; index 0 means all hands.
        /// </summary>
        private string _importPeriod;

        public string ImportPeriod
        {
            get => _importPeriod;
            set
            {
                if (value != _importPeriod)
                {
                    // Skipped while the constructor restores the saved period, so loading a value
                    // does not write it back to the config.
                    if (!_userPreferencesAreChanging)
                    {
                        ConfigImport.I.LastMonthsToImport = AvailableImportPeriods.IndexOf(value);
                        ConfigImport.I.Save();
                    }
                }

                _importPeriod = value;

                RaisePropertyChanged(PropertyName(() => ImportPeriod));
            }
        }

        /// <summary>
        /// Read fresh from the config on each access; 0 months yields DateTime.MinValue, which
        /// BuildStatsAsync treats as "no date limit", and 3 yields the current time minus three
        /// months.
        /// </summary>
        public DateTime MinDatePlayedToImport
        {
            get
            {
                if (ConfigImport.I.LastMonthsToImport == 0) return DateTime.MinValue;

                return DateTime.Now.AddMonths(-ConfigImport.I.LastMonthsToImport);
            }
        }

        /// <summary>
        /// Filled once by the constructor: entry 0 is the "all" label, entries 1 to 12 are month
        /// labels.
        /// </summary>
        private List<string> _availableImportPeriods;

        public List<string> AvailableImportPeriods
        {
            get => _availableImportPeriods;
            set => _availableImportPeriods = value;
        }

        #endregion

        #region Init

        /// <summary>
        /// The periods offered are all hands (index 0) and the last 1 to 12 months, so a period's
        /// index is its months.
        /// </summary>
        public ImportViewModel()
        {
            // Commands are created before the properties so they exist before any property change
            // notification is raised.
            InitCommands();
            AvailableImportPeriods = new[] {Properties.Common.AllPeriod}.Concat(Enumerable.Range(1, 12).Select(GetImportPeriodName)).ToList();
            _userPreferencesAreChanging = true;
            // The saved index selects the label directly, since the list position equals the
            // months value.
            ImportPeriod = AvailableImportPeriods[ConfigImport.I.LastMonthsToImport];
            _userPreferencesAreChanging = false;
            // Queries the database to set the initial empty, built and has-built flags that the
            // commands depend on.
            UpdateUiState();
        }

        private void InitCommands()
        {
            ImportFromDirectoryCommand =
                new RelayCommand(ImportFromDirectoryExecute, ImportFromDirectoryCommand_CanExecute);

            ImportFromFilesCommand = new RelayCommand(ImportFromFilesExecute, ImportFromFilesCommand_CanExecute);
            ClearStatsCommand = new RelayCommand(ClearStatsCommandExecute, ClearStatsCommand_CanExecute);
            BuildStatsCommand = new RelayCommand(BuildStatsCommandExecute, BuildStatsCommand_CanExecute);
            // Cancels whichever token source the latest run created; StopCommand_CanExecute keeps
            // this from running before any source exists.
            StopCommand = new RelayCommand(() => _cancellationTokenSource.Cancel(), StopCommand_CanExecute);
        }

        private bool _userPreferencesAreChanging;
        private bool _isDatabaseEmpty;
        /// <summary>
        /// Static, so it is shared by all instances; each command run assigns a new source and Stop
        /// cancels the current one.
        /// </summary>
        public static CancellationTokenSource _cancellationTokenSource;
        private ProgressViewModel _buildStatsProgress;
        private ProgressViewModel _lightImportProgress;
        private bool _isStatsBuilt;
        /// <summary>
        /// True while the directory's files are enumerated; every CanExecute returns false while it
        /// is set.
        /// </summary>
        private bool _isDeleting;

        public ICommand ImportFromDirectoryCommand { get; set; }

        public ICommand ImportFromFilesCommand { get; set; }

        /// <summary>
        /// A new RelayCommand is built on each read of this property.
        /// </summary>
        public ICommand ImportFromSideDatabaseCommand => new RelayCommand(ImportFromSideDatabaseExecute,
            ImportFromSideDatabaseCommand_CanExecute);

        public ICommand BuildStatsCommand { get; set; }

        public ICommand ClearStatsCommand { get; set; }

        public ICommand StopCommand { get; set; }

        #endregion

        #region Command Executions

        /// <summary>
        /// The three checks short-circuit in order, so declining the profiles dialog or the first
        /// confirmation skips the later prompts and the whole import.
        /// </summary>
        public async void ImportFromDirectoryExecute()
        {
            if (!ImportProfilesDialogService.ShowDialogIfRequired()
                || !IsAnyExistingDataWillResetInLightImportConfirmed()
                || !IsAnyExistingDataWillResetInBuildStatsConfirmed())
                return;

            var importPath = await Task.Factory.StartNew(() => Workflow.Get<IFileDialogs>().ChooseDirectory(null));

            // A cancelled directory dialog returns null and ends the command.
            if (importPath == null) return;

            string[] files = null;

            var hasSupportedFiles = false;

            try
            {
                // Disables all import, clear and build commands while the directory is scanned
                // recursively, which can take long on large trees.
                _isDeleting = true;

                files = await Task.Run(() => Directory.GetFiles(importPath, "*", SearchOption.AllDirectories));

                // A single supported file is enough to start the import; the full list is then
                // filtered by extension in ImportFromFiles.
                hasSupportedFiles = await Task.Run(() => files.Any(HhFileFormatHelper.HasSupportedHhFileFormat));
            }
            catch (Exception e)
            {
                // A failing scan is only logged; hasSupportedFiles stays false, so no import
                // starts.
                LogSessions.Import.LogException("in " + nameof(ImportViewModel) + "." + nameof(ImportFromDirectoryExecute), e);
            }
            finally
            {
                // Reset in finally so the commands become available again even after an exception.
                _isDeleting = false;
            }

            // With no supported files the command ends quietly; otherwise a new token source is
            // created for this run.
            if (hasSupportedFiles)
                await ImportFromFiles(importPath, (_cancellationTokenSource = new CancellationTokenSource()).Token,
                    MinDatePlayedToImport, files: files);
        }

        public async void ImportFromFilesExecute()
        {
            if (!ImportProfilesDialogService.ShowDialogIfRequired()
                || !IsAnyExistingDataWillResetInLightImportConfirmed()
                || !IsAnyExistingDataWillResetInBuildStatsConfirmed())
                return;

            var files = await Task.Factory.StartNew(() => Workflow.Get<IFileDialogs>().ChooseFiles(true, null));

            // Ends on a cancelled dialog or an empty selection.
            if (files == null || !files.Any()) return;

            // Only files with hand history extensions are passed on; files goes directly to the
            // async import, so the last import directory is not updated here.
            await ImportFromFilesAsync(files.WithHandHistoryFilesExtensions(),
                (_cancellationTokenSource = new CancellationTokenSource()).Token, MinDatePlayedToImport);
        }

        public async void ImportFromSideDatabaseExecute()
        {
            if (!ImportProfilesDialogService.ShowDialogIfRequired()
                || !IsAnyExistingDataWillResetInLightImportConfirmed()
                || !IsAnyExistingDataWillResetInBuildStatsConfirmed()) return;

            // The dialog is prefilled with the last saved side connection, or a new empty one the
            // first time.
            var sideTrackerDbDialogResult = Workflow.Get<IDatabaseDialogService>()
                .ShowDialog(ConfigAutoImport.I.SideServerConnection ?? new ServerConnection(),
                    DatabaseTypesExtensions.AllDatabaseTypes, null, false, false, new DatabaseFilterImport());

            // Ends on a cancelled dialog, a missing connection or a blank database name; only a
            // complete choice is saved to the config.
            if (sideTrackerDbDialogResult == null || sideTrackerDbDialogResult.ServerConnection == null ||
                string.IsNullOrWhiteSpace(sideTrackerDbDialogResult.DatabaseName)) return;

            ConfigAutoImport.I.SideServerConnection = sideTrackerDbDialogResult.ServerConnection;
            ConfigAutoImport.I.Save();

            await ImportFromSideDatabaseAsync(sideTrackerDbDialogResult.ServerConnection,
                sideTrackerDbDialogResult.DatabaseName, MinDatePlayedToImport,
                (_cancellationTokenSource = new CancellationTokenSource()).Token);
        }

        /// <summary>
        /// Builds statistics for unbuilt hands already in the database, with no light import before
        /// it.
        /// </summary>
        public async void BuildStatsCommandExecute()
        {
            if (!ImportProfilesDialogService.ShowDialogIfRequired()
                || !IsAnyExistingDataWillResetInLightImportConfirmed()
                || !IsAnyExistingDataWillResetInBuildStatsConfirmed())
                return;

            BuildStatsWithoutLightImportStarted();

            await BuildStatsAsync((_cancellationTokenSource = new CancellationTokenSource()).Token,
                MinDatePlayedToImport);
        }

        /// <summary>
        /// When hand history is flagged inconsistent, an empty database has nothing to lose, so the
        /// flag is set back to consistent and no prompt is shown; otherwise only a Yes answer
        /// continues, and No or Cancel abort the command.
        /// </summary>
        private bool IsAnyExistingDataWillResetInLightImportConfirmed()
        {
            if (!DatabaseService.IsHandHistoryConstistent)
            {
                if (DatabaseService.IsDatabaseEmpty())
                {
                    DatabaseService.IsHandHistoryConstistent = true;
                    return true;
                }

                return Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(
                    MainWindow.LighImportConsistencyWarning, false) == MessageBoxResult.Yes;
            }

            return true;
        }

        /// <summary>
        /// Same pattern for player stats: with no built hands there is nothing to reset, so the
        /// flag is cleared without a prompt; otherwise only Yes continues.
        /// </summary>
        private bool IsAnyExistingDataWillResetInBuildStatsConfirmed()
        {
            if (!DatabaseService.IsPlayersPdiConsistent)
            {
                if (!new UnbuiltHandsProvider().HasBuiltHands())
                {
                    DatabaseService.IsPlayersPdiConsistent = true;
                    return true;
                }

                return Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(
                    MainWindow.BuildStatsConsistencyError, true) == MessageBoxResult.Yes;
            }

            return true;
        }

        #endregion

        #region Methods

        private async Task ImportFromFiles(string directory, CancellationToken cancellationToken, DateTime minDatePlayed,
            string[] files = null)
        {
            // The directory is saved as the last import directory before importing.
            ConfigImport.I.LastImportDirectory = directory;
            ConfigImport.I.Save();

            // Uses the given files filtered by extension; when that yields null, the directory is
            // enumerated through HandsFromFilesProvider instead.
            await ImportFromFilesAsync(files.WithHandHistoryFilesExtensions() ?? HandsFromFilesProvider.GetHhFiles(directory),
                cancellationToken, minDatePlayed);
        }

        private async Task ImportFromFilesAsync(IEnumerable<string> files, CancellationToken cancellationToken,
            DateTime minDatePlayed)
        {
            // A null list is logged as a warning and the method returns before any flag or
            // progress is touched.
            if (files == null)
            {
                LogSessions.Import.LogErrorUnqiue("files == null in ImportLightFromFilesAsync", null, Level.Warning);
                return;
            }

            var lightImportObserver = new LightImportObserver(0);

            // Setup runs before counting so the UI shows an indeterminate progress while files may
            // be enumerated lazily.
            SetupLightImportObserver(lightImportObserver);

            // Counted on a worker task because files may be a lazy enumerable whose enumeration
            // touches the disk.
            lightImportObserver.FilesToImportCount = await Task.Run(() => files.Count());

            lightImportObserver.PerformingProgresslessOperation = false;

            await Task.Factory.StartNew(() =>
                ImportHelper.ImportLightFromFiles(files, cancellationToken, lightImportObserver, minDatePlayed));

            // Stats are built only if the light import was not cancelled; that check happens
            // inside BuildStatsAfterLightImportAsync.
            await BuildStatsAfterLightImportAsync(lightImportObserver, cancellationToken, minDatePlayed);
        }

        private async Task ImportFromSideDatabaseAsync(ServerConnection sc, string databaseName,
            DateTime minDatePlayed, CancellationToken cancellationToken)
        {
            var lightImportObserver = new LightImportObserver(0);

            SetupLightImportObserver(lightImportObserver);

            var iSideTrackerDbService = await Task.Factory.StartNew(() =>
                SideTrackersHelper.GetSideTrackerService(sc, databaseName));

            // The telemetry event records which side tracker the service belongs to.
            Telemetric.Main.TrackEvent(TeleEvents.ImportFromSideDatabaseStarted,
                new Dictionary<string, string>
                {
                    { TeleProperties.SideTrackerDatabase, SideTrackersHelper.GetSideTracker(iSideTrackerDbService) }
                }, null);

            // minDatePlayed goes both to the query and to the import, so older hands are filtered
            // at the source as well.
            await Task.Factory.StartNew(() =>
                ImportHelper.ImportLightFromHh(iSideTrackerDbService.GetAllHands(minDatePlayed), cancellationToken,
                    lightImportObserver, minDatePlayed));

            await BuildStatsAfterLightImportAsync(lightImportObserver, cancellationToken, minDatePlayed);
        }

        /// <summary>
        /// Must be called before any import work: it picks the first or later import event from
        /// IsDatabaseEmpty before the import changes the database, and announces the manual import
        /// to other listeners.
        /// </summary>
        private void SetupLightImportObserver(LightImportObserver lightImportObserver)
        {
            if (IsDatabaseEmpty)
            {
                FirstLightImportStarted();
            }
            else
            {
                NotFirstLightImportStarted();
            }

            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);

            IsLightImporting = true;

            PrepareUserPreferencesForImport();

            LightImportProgress = new ProgressViewModel(lightImportObserver);

            // The progress switches to an indeterminate state while the players' base stats finish
            // loading.
            lightImportObserver.OnPreviewStarted();

            lightImportObserver.PerformingProgresslessOperation = true;
            lightImportObserver.CurrentOperationDescription = MainWindow.LoadingPlayersBaseStats;
            lightImportObserver.OnOperationChanged();
            // Synchronous call, so the calling thread waits here until the players' base stats are
            // loaded, before any hand is imported.
            Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();

            lightImportObserver.CurrentOperationDescription = MainWindow.LoadingHandHistoriesIntoDb;
            lightImportObserver.OnOperationChanged();
            // OnStarted follows the final description so timing starts with the hand history
            // loading.
            lightImportObserver.OnStarted();
        }

        /// <summary>
        /// Clears the previous run's stopped and completed results and marks an import as running;
        /// called at the start of both the light import and stats building.
        /// </summary>
        private void PrepareUserPreferencesForImport()
        {
            IsImporting = true;
            IsStopped = false;
            IsImportCompleted = false;
        }

        private async Task BuildStatsAfterLightImportAsync(LightImportObserver lightImportObserver,
            CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            // The \\: escapes make the colons literal in the TimeSpan custom format, giving for
            // example 01:05:30.
            LightImportProgressResult =
                $"{MainWindow.LoadingHandHistories}: {lightImportObserver.ProgressDetails}, {lightImportObserver.ElapsedTime:hh\\:mm\\:ss}";

            IsLightImporting = false;

            // On cancellation the stats phase is skipped, its old result is cleared, and the UI is
            // refreshed directly because BuildStatsAsync will not run.
            if (cancellationToken.IsCancellationRequested)
            {
                BuildStatsProgressResult = null;
                IsStopped = true;
                IsImporting = false;
                UpdateUiState();
                CommandManager.InvalidateRequerySuggested();
                // The stopped notification is published on a separate task that is not awaited.
                Task.Factory.StartNew(() => Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null));
            }
            else
            {
                BuildStatsAfterLightImportStarted();
                // The same token is used, so Stop also ends the stats phase.
                await BuildStatsAsync(cancellationToken, minDatePlayed);
            }
        }

        /// <summary>
        /// Counts, then builds, unbuilt hands, then processes unbuilt tournament summaries; both
        /// are limited to minDatePlayed unless it is DateTime.MinValue.
        /// </summary>
        public async Task BuildStatsAsync(CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);

            PrepareUserPreferencesForImport();

            IsBuildingStatistics = true;

            var unbuiltHandsProvider = Workflow.Get<IUnbuiltHandsProvider>();
            var unbuiltTournamentSummariesProvider = Workflow.Get<UnbuiltTournamentSummariesProvider>();

            // The observer is disposed at the end of the using block, after the result text has
            // been read from it.
            using (var observer = new BuildStatsWorkerObserver(0))
            {
                BuildStatsProgress = new ProgressViewModel(observer);

                observer.OnPreviewStarted();
                observer.PerformingProgresslessOperation = true;

                if (minDatePlayed == DateTime.MinValue)
                {
                    observer.HandsCountToImport =
                        await Task.Factory.StartNew(() => unbuiltHandsProvider.GetUnbuiltHandsCount());
                }
                else
                {
                    observer.CurrentOperationDescription = MainWindow.CountingHandsUpToDate;

                    // Stop is disabled while hands are counted up to the date and enabled again
                    // afterwards.
                    AllowStopCommand = false;

                    observer.HandsCountToImport =
                        await Task.Factory.StartNew(() =>
                            unbuiltHandsProvider.GetUnbuiltHandsCount(minDatePlayed));

                    AllowStopCommand = true;
                }

                // The description is set to building and then to preparing the database in
                // indeterminate mode; FirstItemHandled switches back to determinate building once
                // the first hand is processed.
                observer.PerformingProgresslessOperation = false;
                observer.CurrentOperationDescription = MainWindow.BuildStatsOperationDescription;
                observer.PerformingProgresslessOperation = true;
                observer.CurrentOperationDescription = MainWindow.PreparingDatabase;
                observer.FirstItemHandled += () =>
                {
                    observer.PerformingProgresslessOperation = false;
                    observer.CurrentOperationDescription = MainWindow.BuildStatsOperationDescription;
                };

                await Task.Factory.StartNew(() =>
                    ImportHelper.BuildStats(
                        minDatePlayed == DateTime.MinValue
                            ? unbuiltHandsProvider.GetUnbuiltHands()
                            : unbuiltHandsProvider.GetUnbuiltHands(minDatePlayed),
                        cancellationToken, observer));

                // Summaries are processed only if hand building was not cancelled and unbuilt
                // summaries exist; the observer is restarted for this second phase.
                if (!cancellationToken.IsCancellationRequested &&
                    unbuiltTournamentSummariesProvider.HasAnyUnbuiltSummaries())
                {
                    observer.OnPreviewStarted();
                    observer.OnStarted();
                    observer.CurrentOperationDescription = MainWindow.ProcessingTournamentSummaries;

                    await Task.Run(delegate
                    {
                        TournamentSummariesImportHelper.ImportSummaries(
                            unbuiltTournamentSummariesProvider.GetUnbuiltSummaries()
                                .Where(delegate(TournamentSummaryDbData x)
                                {
                                    // if there is no date in summary, then consider importing it
                                    if (!x.Data.StartDate.HasValue)
                                    {
                                        // if min date is not specified, implicitly import all existing summaries
                                        return minDatePlayed == DateTime.MinValue;
                                    }

                                    // Undated summaries were handled above, so this comparison
                                    // only decides for dated ones; with minDatePlayed three months
                                    // back, a summary from four months ago is skipped.
                                    return x.Data.StartDate >= minDatePlayed;
                                }), cancellationToken, observer);
                    });

                    observer.OnCompleted();
                }

                // Exactly one of stopped or completed is set, and UpdateUiState below can still
                // reset completed.
                if (cancellationToken.IsCancellationRequested)
                {
                    IsStopped = true;
                }
                else
                {
                    IsImportCompleted = true;
                }

                // Speed is rounded to whole hands per second.
                BuildStatsProgressResult =
                    $"{MainWindow.BuildingStatistics}: {observer.HandsProcessedCount} {MainWindow.Hands}, {observer.Speed.Rounded(0)} {MainWindow.HandsPerSecond}, {observer.ElapsedTime:hh\\:mm\\:ss}";

                // The summary line is appended only when at least one summary was processed.
                if (observer.TournamentSummariesBuilt > 0)
                {
                    BuildStatsProgressResult +=
                        $"\n{observer.TournamentSummariesBuilt} {MainWindow.TournamentSummariesProcessed}";
                }

                IsBuildingStatistics = false;
                IsImporting = false;

                // Refreshes the database-derived flags; IsImportCompleted is kept only if every
                // hand and summary is now built.
                UpdateUiState();

                // Makes WPF query CanExecute again, since the flags changed outside the command
                // system.
                CommandManager.InvalidateRequerySuggested();

                // Published on a separate task that is not awaited, so listeners do not delay this
                // method.
                Task.Factory.StartNew(() => Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null));
            }
        }

        /// <summary>
        /// Derives the flags from the database: stats count as built only when it is non-empty and
        /// holds no unbuilt hand or summary, and as present when at least one hand or summary is
        /// built. Setting IsDatabaseEmpty also switches the auto-import subscriptions.
        /// </summary>
        private void UpdateUiState()
        {
            var unbuiltHandsProvider = Workflow.Get<IUnbuiltHandsProvider>();
            var unbuiltTournamentSummariesProvider = Workflow.Get<UnbuiltTournamentSummariesProvider>();

            IsDatabaseEmpty = DatabaseService.IsDatabaseEmpty();
            IsStatsBuilt = !IsDatabaseEmpty &&
                           !unbuiltHandsProvider.HasUnbuiltHands() &&
                           !unbuiltTournamentSummariesProvider.HasAnyUnbuiltSummaries();

            HasBuiltStatistics = unbuiltHandsProvider.HasBuiltHands() ||
                                 unbuiltTournamentSummariesProvider.HasAnyBuiltSummary();

            if (IsImportCompleted)
                IsImportCompleted = IsStatsBuilt;
        }

        private bool ImportFromDirectoryCommand_CanExecute()
        {
            return !_isDeleting;
        }

        private bool ImportFromFilesCommand_CanExecute()
        {
            return !_isDeleting;
        }

        /// <summary>
        /// Clearing is allowed only when some statistics are built, no import runs and the database
        /// holds data.
        /// </summary>
        private bool ClearStatsCommand_CanExecute()
        {
            if (!HasBuiltStatistics || IsImporting || IsDatabaseEmpty)
                return false;

            return !_isDeleting;
        }

        /// <summary>
        /// Building is allowed only when something is unbuilt, no import runs and the database
        /// holds data.
        /// </summary>
        private bool BuildStatsCommand_CanExecute()
        {
            if (IsImporting || IsDatabaseEmpty || IsStatsBuilt)
                return false;

            return !_isDeleting;
        }

        /// <summary>
        /// Stop needs a token source from an earlier run, an active import and AllowStopCommand,
        /// which is false while hands are counted up to a date.
        /// </summary>
        private bool StopCommand_CanExecute()
        {
            if (_cancellationTokenSource != null)
            {
                if (IsImporting && AllowStopCommand)
                    return !_isDeleting;
            }

            return false;
        }

        private bool ImportFromSideDatabaseCommand_CanExecute()
        {
            return !_isDeleting;
        }

        #region Clear Stats Execute

        private void ClearStatsCommandExecute()
        {
            // Only a Yes answer clears; No and Cancel leave the data unchanged.
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(MainWindow.AreYouSureClearStats, false)
                != MessageBoxResult.Yes)
                return;

            UnbuiltHandsProvider.ClearAllStatistics();

            // Refreshes the flags so Clear is disabled and Build is enabled to match the cleared
            // data.
            UpdateUiState();
        }

        #endregion

        #endregion
    }
}
