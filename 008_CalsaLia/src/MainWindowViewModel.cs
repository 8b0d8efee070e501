/*
 * MainWindowViewModel builds every screen's view model once, in the constructor, from repositories
 * and services taken from Workflow and from the configuration singletons. The selection properties
 * decide what the editors show. Choosing a HUD or popup profile loads its popup into the shared
 * Editor and keeps a save step in _saveProfile, which SaveProfileCommand runs. Choosing a report
 * builds a fresh RangeReportViewModel. SaveSettings writes the settings pages back together, and
 * OpenReplayer parses a hand-history file into a new Replayer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;

namespace CalsaLia
{
    /// <summary>
    /// The main window's screens: the players list, the import, the sessions report, the filters with their editor, the
    /// HUD and popup editor, the range research reports, the replayer and the settings pages.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        private RangeReport _selectedReport;
        private RangeReportViewModel _report;
        private ReplayerViewModel _replayer;
        private HudProfile _selectedHudProfile;
        private PopupProfile _selectedPopupProfile;
        /// <summary>
        /// The save step for the profile last opened in the editor. It is null until a profile is
        /// chosen, which keeps SaveProfileCommand disabled, and clearing a selection does not reset
        /// it.
        /// </summary>
        private Action _saveProfile;

        public MainWindowViewModel()
        {
            PlayersList = new PlayersListViewModel(Workflow.Get<PlayersRepository>(), Workflow.Get<PlayersBaseStatsRepository>(), Workflow.Get<PlayerNotesProvider>());
            Import = new ImportViewModel();
            Sessions = new SessionsWindowViewModel();

            // Pages over a model given to their constructor keep it; the language and hand plot
            // pages save each change themselves.
            Databases = new ConfigDatabasesViewModel(ConfigDbServer.I);
            Languages = new ConfigLanguagesViewModel(ConfigLanguage.I);
            HandPlot = new ConfigHandPlotViewModel(ConfigHandPlot.I);
            // Every value of the Currencies enum is offered, and SetModel then loads the stored
            // choice into the page.
            Currencies = new ConfigCurrenciesViewModel { AvailableCurrencieses = Enum.GetValues(typeof(Currencies)).Cast<Currencies>().ToList() };
            Currencies.SetModel(ConfigCurrencies.I);
            Notes = new ConfigNotesViewModel();
            Notes.SetModel(ConfigNotes.I);
            // An empty (null) choice comes first, then one item per Rooms value, so an enum of
            // three rooms gives four items. This one list is shared by all game type view models.
            var rooms = new[] { new NullableItem<Rooms?>(null) }.Concat(Enum.GetValues(typeof(Rooms)).Cast<Rooms?>().Select(x => new NullableItem<Rooms?>(x))).ToList();
            // Entries without a GameType are skipped, so this list can be shorter than
            // ConfigGameTypes.I.GameTypes.
            GameTypes = ConfigGameTypes.I.GameTypes.Where(x => x.GameType != null).Select(x =>
            {
                var viewModel = new GameTypeViewModel { Model = x.GameType, AvailableRooms = rooms };
                viewModel.SetModel(x.GameType);
                return viewModel;
            }).ToList();
            Maintainance = new ConfigMaintainanceViewModel { FiltersMaintainance = new FiltersMaintainaceViewModel() };
            SaveSettingsCommand = new RelayCommand(SaveSettings);

            // This is a snapshot of the repository at construction, and from then on EditFilter
            // keeps it in step.
            Filters = new ObservableCollection<Filter>(Workflow.Get<Repository<Filter>>().ListObjects);
            NewFilterCommand = new RelayCommand(() => EditFilter(new Filter()));
            EditFilterCommand = new RelayCommand<Filter>(x => EditFilter(x), x => x != null);

            Editor = new EditorViewModel();
            HudProfiles = new ObservableCollection<HudProfile>(Workflow.Get<Repository<HudProfile>>().ListObjects);
            PopupProfiles = new ObservableCollection<PopupProfile>(Workflow.Get<Repository<PopupProfile>>().ListObjects);
            NewHudProfileCommand = new RelayCommand(NewHudProfile);
            NewPopupProfileCommand = new RelayCommand(NewPopupProfile);
            // The command is enabled only once a profile has been opened, because before that
            // _saveProfile is null.
            SaveProfileCommand = new RelayCommand(() => _saveProfile(), () => _saveProfile != null);

            Reports = new ObservableCollection<RangeReport>(Workflow.Get<Repository<RangeReport>>().ListObjects);
            NewReportCommand = new RelayCommand(NewReport);
        }

        public string Title => "CalsaLia " + VersionProvider.VersionString;

        public PlayersListViewModel PlayersList { get; }

        public ImportViewModel Import { get; }

        public SessionsWindowViewModel Sessions { get; }

        public ConfigDatabasesViewModel Databases { get; }

        public ConfigLanguagesViewModel Languages { get; }

        public ConfigHandPlotViewModel HandPlot { get; }

        public ConfigCurrenciesViewModel Currencies { get; }

        public ConfigNotesViewModel Notes { get; }

        public List<GameTypeViewModel> GameTypes { get; }

        public ConfigMaintainanceViewModel Maintainance { get; }

        public ICommand SaveSettingsCommand { get; }

        public ObservableCollection<Filter> Filters { get; }

        public ICommand NewFilterCommand { get; }

        public ICommand EditFilterCommand { get; }

        public EditorViewModel Editor { get; }

        public ObservableCollection<HudProfile> HudProfiles { get; }

        public ObservableCollection<PopupProfile> PopupProfiles { get; }

        public ICommand NewHudProfileCommand { get; }

        public ICommand NewPopupProfileCommand { get; }

        public ICommand SaveProfileCommand { get; }

        /// <summary>
        /// Choosing a HUD or popup profile opens its popup in the editor; Save stores the edited
        /// popup in that profile.
        /// </summary>
        public HudProfile SelectedHudProfile
        {
            get { return _selectedHudProfile; }
            set
            {
                _selectedHudProfile = value;
                RaisePropertyChanged();
                // HUD and popup profiles share one Editor and one _saveProfile, so the profile
                // chosen last, from either list, is the one Save writes to. The lambda captures
                // value, so it saves into this profile whatever the selection is later.
                if (value != null)
                    OpenInEditor(value.Popup, () => { value.Popup = Editor.RootPopup.GetModel(); value.SaveEntity(); });
            }
        }

        public PopupProfile SelectedPopupProfile
        {
            get { return _selectedPopupProfile; }
            set
            {
                _selectedPopupProfile = value;
                RaisePropertyChanged();
                if (value != null)
                    OpenInEditor(value.Popup, () => { value.Popup = Editor.RootPopup.GetModel(); value.SaveEntity(); });
            }
        }

        public ObservableCollection<RangeReport> Reports { get; }

        public ICommand NewReportCommand { get; }

        /// <summary>
        /// Choosing a report opens it; its view model saves the report as the user edits it.
        /// </summary>
        public RangeReport SelectedReport
        {
            get { return _selectedReport; }
            set
            {
                _selectedReport = value;
                RaisePropertyChanged();
                // A new view model is built on every set, even when the same report is chosen
                // again.
                Report = value == null ? null : new RangeReportViewModel(value);
            }
        }

        public RangeReportViewModel Report
        {
            get { return _report; }
            private set { _report = value; RaisePropertyChanged(); }
        }

        public ReplayerViewModel Replayer
        {
            get { return _replayer; }
            private set { _replayer = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The pages whose model is set through SetModel write it back into their Config object.
        /// </summary>
        private void SaveSettings()
        {
            // Databases returns its own model to save. Currencies and Notes are handed their
            // Config singleton to write into, and that singleton is then saved.
            Databases.GetModel().Save();
            Currencies.GetModel(ConfigCurrencies.I).Save();
            Notes.GetModel(ConfigNotes.I).Save();
            // The results of GetModel are dropped; what is saved is ConfigGameTypes.I itself.
            GameTypes.ForEach(x => x.GetModel());
            ConfigGameTypes.I.Save();
        }

        /// <summary>
        /// The editor saves the filter on OK; the saved filter takes its place in the list, a new
        /// one joins it.
        /// </summary>
        private void EditFilter(Filter filter)
        {
            // A null result means nothing was saved, and the list is left as it is.
            Filter saved = Workflow.Get<IMultiEntityEditorService<Filter>>().ShowEditorDialog(filter);
            if (saved == null) return;
            // The match is by Id, not by reference. When no filter matches, FirstOrDefault gives
            // null and IndexOf gives -1, so a newly saved filter is appended and an edited one
            // replaces its old entry.
            int index = Filters.IndexOf(Filters.FirstOrDefault(x => x.Id == saved.Id));
            if (index < 0)
                Filters.Add(saved);
            else
                Filters[index] = saved;
        }

        private void OpenInEditor(Popup popup, Action save)
        {
            // A profile without a popup gets an empty one, so the editor always has a root popup.
            // Whatever the editor held before is replaced.
            Editor.RootPopup = new PopupViewModel(popup ?? new Popup(), Editor);
            _saveProfile = save;
        }

        /// <summary>
        /// A new profile is stored at once, joins the list and opens in the editor with an empty
        /// page.
        /// </summary>
        private void NewHudProfile()
        {
            // The entity returned by SaveEntity is the one listed and selected. Setting
            // SelectedHudProfile runs the setter, which opens it in the editor.
            var profile = new HudProfile { Popup = new Popup() }.SaveEntity();
            HudProfiles.Add(profile);
            SelectedHudProfile = profile;
        }

        private void NewPopupProfile()
        {
            var profile = new PopupProfile { Popup = new Popup() }.SaveEntity();
            PopupProfiles.Add(profile);
            SelectedPopupProfile = profile;
        }

        private void NewReport()
        {
            // The number comes from the list's count, so with two reports the new one is named
            // "Report 3". It is not checked against existing names.
            var report = new RangeReport { Name = "Report " + (Reports.Count + 1) }.SaveEntity();
            Reports.Add(report);
            SelectedReport = report;
        }

        /// <summary>
        /// Replays the hands of a hand-history file; a hand that does not parse is left out.
        /// </summary>
        public void OpenReplayer(string file)
        {
            var regHelper = Workflow.Get<IRegHelper>();
            var hands = new List<Hand>();
            foreach (var hh in HandsFromFilesProvider.GetHandHistories(file))
            {
                try
                {
                    // Each hand is parsed from its text and then processed with the IRegHelper
                    // from Workflow.
                    hands.Add(Hand.FromHandHistory(new StringBuilder(hh.Hh)).Process(regHelper));
                }
                catch (Exception e) when (e is HandParsingException || e is HandProcessingException)
                {
                    LogSessions.Main.LogException("Hand is not replayed", e);
                }
            }
            // The hero's name is taken from the first hand that parsed. If no hand parsed, the
            // replayer gets an empty list and a null name.
            Replayer = new ReplayerViewModel(hands, hands.FirstOrDefault()?.Heroname);
        }
    }
}
