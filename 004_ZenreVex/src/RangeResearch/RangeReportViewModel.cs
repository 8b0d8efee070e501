/*
 * View model behind one range-research report: it loads a stored RangeReport into bindable
 * options, writes them back, and starts or restarts the report build. SetModel fills the options
 * from the model and the stored report header, and GetModel turns them back into the model.
 * Changing an option, the base stats ranges, the expression or a custom popup or filter dialog
 * calls SaveReport, which runs GetModel and saves the entity. The build commands check the
 * database and expression, run RangeReportBuilder with a cancellation token, save the result on a
 * background task and then publish it as Result. The lists to choose from are refilled when
 * profiles or aliases are added, changed or removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Threading;
using Common;
using ZenreVex.Config;
using ZenreVex.Common.Controls.CustomControls;
using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.Database;

namespace ZenreVex.RangeResearch
{
	public class RangeReportViewModel : MultiEntityViewModel<RangeReport>, IReportLoadingObserver
	{
		/// <summary>
		/// Used to read the stored report header and to save the header again after a custom popup
		/// changes. The build, save and delete paths fetch the service again from Workflow.
		/// </summary>
		private readonly IRangeResearchDbService dbService = Workflow.Get<IRangeResearchDbService>();
		/// <summary>
		/// Replaced on each build; StopCommand cancels whichever source the latest build created.
		/// </summary>
		private CancellationTokenSource _buildCancellationTokenSource;
		private List<Poker.Rooms> availableRooms;
		/// <summary>
		/// True only while a finished build's result is being written to the database, so
		/// StopCommand stays disabled during the save.
		/// </summary>
		private bool _isSaving;
		private List<PopupProfile> availableProfiles;
		private List<ColorMarker> availableColorMarkers;
		private List<GameTypeOption> availableGameTypes;
		private List<PlayerAlias> availableAliases;
		private PlayerAlias selectedAlias;
		private bool isNameInEditMode;
		private BaseStatsRangeViewModel baseStatsRange;
		private StatisticalExpressionViewModel expression;
		private bool isFish;
		private bool isReg;
		private ColorMarker colorMarker;
		private GameTypeOption gameType;
		private ProgressViewModel buildProgress;
		private bool hasReportResult;
		private string buildProgressResult;
		private PopupProfile popupProfile;
		private Poker.Rooms room;
		private bool isOpeningReport;
		private double loadReportProgressPercents;
		private RangeReportResultViewModel result;
		private bool isReportTabSelected;
		private CustomFilterDialogViewModel customFilterDialog;
		private CustomPopupDialogViewModel customPopupDialog;
		private bool isCustomPopupDialogAvailable;
		private bool isCustomFilterDialogAvailable;

		/// <summary>
		/// Fills the lists to choose from, then saves the report on each change of an option.
		/// </summary>
		public RangeReportViewModel(RangeReport model) : base(model)
		{
			// Every value of the enum is offered. The default value means "no room" and is stored
			// as null by GetModel.
			AvailableRooms = Enum.GetValues(typeof(Poker.Rooms)).Cast<Poker.Rooms>().ToList();
			ObserveColorMarkers();
			OnGameTypesChanged(ConfigGameTypes.I);
			ObserveProfile();
			ObserveAlias();
			Workflow.EventAggregator.GetEvent<EntityAdded<PopupProfile>>().Subscribe(OnProfileAdded);
			Workflow.EventAggregator.GetEvent<EntityAdded<PlayerAlias>>().Subscribe(OnAliasAdded);
			Workflow.EventAggregator.GetEvent<EntityChanged<PopupProfile>>().Subscribe(OnProfileChanged);
			Workflow.EventAggregator.GetEvent<EntityChanged<PlayerAlias>>().Subscribe(OnAliasChanged);
			Workflow.EventAggregator.GetEvent<EntityRemoved<PopupProfile>>().Subscribe(OnProfileRemoved);
			Workflow.EventAggregator.GetEvent<EntityRemoved<PlayerAlias>>().Subscribe(OnAliasRemoved);
			// Subscribed last, so property sets made earlier in the constructor (such as the
			// default color marker) do not trigger a save.
			PropertyChanged += ModelPropertyChanged;
		}

		//
		// App
		//
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(RangeReport model)
		{
			base.SetModel(model);

			// The three range view models are hooked one by one, so an edit to any of VPIP, PFR or
			// hands saves the whole report.
			this.BaseStatsRange = new BaseStatsRangeViewModel(model.BaseStatsRange, true, null);
			// An edit of a base stats range, or of the expression, saves the report.
			foreach (RangeViewModel range in new[] { BaseStatsRange.Vpip, BaseStatsRange.Pfr, BaseStatsRange.Hands })
				range.PropertyChanged += (a, e) => BaseStatsRange_PropertyChangedAction(BaseStatsRange);
			this.Expression = new StatisticalExpressionViewModel(model.Expression, true, null) { ShouldBeBoolean = true };
			Expression.PropertyChanged += OnPackagePropertyChanged;
			IsReg = model.IsReg;
			IsFish = model.IsFish;

			// An empty Guid, or an Id that is no longer in the configured markers, leaves
			// ColorMarker null.
			ColorMarker = model.ColorMarkerId != Guid.Empty
				? ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == model.ColorMarkerId)
				: null;

			// Falls back to the first configured game type when the stored Id is 0 or not found.
			// CanBuildReport and GetModel both need a game type.
			GameType = model.GameTypeOptionId != 0 ? ConfigGameTypes.I.FindGameType(model.GameTypeOptionId) : null;
			if (GameType == null) GameType = ConfigGameTypes.I.GameTypes.FirstOrDefault();
			PopupProfile = model.PopupProfileId.GetEntity<PopupProfile>() ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
			// A null room maps to the enum default, which GetModel maps back to null.
			Room = model.Room ?? default(Poker.Rooms);

			var reportHeader = dbService.GetReportHeader(model.Id);
			if (reportHeader != null)
			{
				// Custom reports show found players and processed hands; other reports show
				// found/processed and loaded/found. For example, PlayersFound 12, PlayersProcessed
				// 500 and PlayersLoaded 10 give "12/500 <found>, 10/12 <loaded>".
				BuildProgressResult = reportHeader.Report.IsCustomFilterReport || reportHeader.Report.IsCustomPopupReport
					? string.Format("{0} {1}, {2} {3}", reportHeader.PlayersFound, ZenreVex.Properties.RangeResearch.PlayersFound, reportHeader.HandsProcessed, ZenreVex.Properties.RangeResearch.HandsProcessed)
					: string.Format("{0}/{1} {2}, {3}/{4} {5}", reportHeader.PlayersFound, reportHeader.PlayersProcessed, ZenreVex.Properties.RangeResearch.PlayersFound, reportHeader.PlayersLoaded, reportHeader.PlayersFound, ZenreVex.Properties.RangeResearch.PlayersLoaded);
				// The build date is appended on a second line only when the header actually
				// records one.
				if (reportHeader.DateBuilt != default(DateTime))
					BuildProgressResult += $"\n{ZenreVex.Properties.RangeResearch.Built} {reportHeader.DateBuilt}";
			}

			if (model.AliasId != 0)
				SelectedAlias = model.AliasId.GetEntity<PlayerAlias>();

			// New dialog view models are created on every SetModel, so their selection handlers
			// are attached to the fresh instances.
			CustomFilterDialog = new CustomFilterDialogViewModel(model.CustomFilter) { EntityName = PropertiesHelper<ZenreVex.Properties.Common>.GetValue("Stat") };
			CustomPopupDialog = new CustomPopupDialogViewModel(model.CustomPopup);

			CustomPopupDialog.SelectedEntityChanged += OnCustomPopupSelected;
			CustomFilterDialog.SelectedEntityChanged += OnCustomFilterSelected;

			// A custom popup and a custom filter exclude each other: whichever is stored disables
			// the other dialog.
			IsCustomFilterDialogAvailable = model.CustomPopup == null;
			IsCustomPopupDialogAvailable = model.CustomFilter == null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override RangeReport GetModel(RangeReport model)
		{
			base.GetModel(model);

			// The entry with a null Color is the "no marker" item inserted by ObserveColorMarkers,
			// so it is saved as an empty Guid.
			model.ColorMarkerId = ColorMarker != null && ColorMarker.Color != null ? ColorMarker.Id : Guid.Empty;
			model.BaseStatsRange = this.BaseStatsRange.GetModel();
			model.Expression = this.Expression.GetModel();
			model.IsReg = IsReg;
			model.IsFish = IsFish;
			// Dereferences GameType without a null check, so SetModel must have found or defaulted
			// a game type first.
			model.GameTypeOptionId = GameType.Id;
			// Reverses SetModel: the enum default is stored as null.
			model.Room = Room == 0 ? (Poker.Rooms?)null : Room;
			// A missing profile or alias is saved as Id 0. SetModel treats an alias Id of 0 as
			// "none", and for a profile it falls back to the repository's first profile.
			model.PopupProfileId = PopupProfile?.Id ?? 0;
			model.AliasId = SelectedAlias?.Id ?? 0;

			model.CustomFilter = CustomFilterDialog.Entity;
			model.CustomPopup = CustomPopupDialog.Entity;
			return model;
		}

		//
		// UI
		//
		public List<Poker.Rooms> AvailableRooms
		{
			// Plain auto-style property: no change notification is raised, so the list must be
			// assigned before the view binds to it.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return availableRooms; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { availableRooms = value; }
		}

		public List<PopupProfile> AvailableProfiles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return availableProfiles; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				availableProfiles = value;
				RaisePropertyChanged("AvailableProfiles");
			}
		}

		public List<ColorMarker> AvailableColorMarkers
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return availableColorMarkers;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				availableColorMarkers = value;
				RaisePropertyChanged("AvailableColorMarkers");
			}
		}

		public List<GameTypeOption> AvailableGameTypes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return availableGameTypes; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				availableGameTypes = value;
				RaisePropertyChanged("AvailableGameTypes");
			}
		}

		public List<PlayerAlias> AvailableAliases
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return availableAliases; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				availableAliases = value;
				RaisePropertyChanged("AvailableAliases");
			}
		}

		public PlayerAlias SelectedAlias
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return selectedAlias; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				selectedAlias = value;
				RaisePropertyChanged("SelectedAlias");
			}
		}

		public bool IsNameInEditMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isNameInEditMode; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isNameInEditMode = value;
				RaisePropertyChanged("IsNameInEditMode");
			}
		}

		public BaseStatsRangeViewModel BaseStatsRange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return baseStatsRange; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				baseStatsRange = value;
				RaisePropertyChanged("BaseStatsRange");
			}
		}

		public StatisticalExpressionViewModel Expression
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return expression; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				expression = value;
				RaisePropertyChanged("Expression");
			}
		}

		public bool IsFish
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isFish; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isFish = value;
				RaisePropertyChanged("IsFish");
			}
		}

		public bool IsReg
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isReg; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isReg = value;
				RaisePropertyChanged("IsReg");
			}
		}

		public ColorMarker ColorMarker
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return colorMarker; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				colorMarker = value;
				RaisePropertyChanged("ColorMarker");
			}
		}

		public GameTypeOption GameType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return gameType; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				gameType = value;
				RaisePropertyChanged("GameType");
			}
		}

		public ProgressViewModel BuildProgress
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return buildProgress; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				buildProgress = value;
				RaisePropertyChanged("BuildProgress");
			}
		}

		public bool HasReportResult
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return hasReportResult; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				hasReportResult = value;
				RaisePropertyChanged("HasReportResult");
			}
		}

		public string BuildProgressResult
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return buildProgressResult; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				buildProgressResult = value;
				RaisePropertyChanged("BuildProgressResult");
			}
		}

		public PopupProfile PopupProfile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return popupProfile; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				popupProfile = value;
				RaisePropertyChanged("PopupProfile");
			}
		}

		public Poker.Rooms Room
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return room; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				room = value;
				RaisePropertyChanged("Room");
			}
		}

		public bool IsOpeningReport
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isOpeningReport; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isOpeningReport = value;
				RaisePropertyChanged("IsOpeningReport");
			}
		}

		public double LoadReportProgressPercents
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return loadReportProgressPercents; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				loadReportProgressPercents = value;
				RaisePropertyChanged("LoadReportProgressPercents");
			}
		}

		public RangeReportResultViewModel Result
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return result; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				result = value;
				RaisePropertyChanged("Result");
			}
		}

		public bool IsReportTabSelected
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isReportTabSelected; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isReportTabSelected = value;
				RaisePropertyChanged("IsReportTabSelected");
			}
		}

		public CustomFilterDialogViewModel CustomFilterDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return customFilterDialog; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				customFilterDialog = value;
				RaisePropertyChanged("CustomFilterDialog");
			}
		}

		public CustomPopupDialogViewModel CustomPopupDialog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return customPopupDialog; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				customPopupDialog = value;
				RaisePropertyChanged("CustomPopupDialog");
			}
		}

		/// <summary>
		/// True when the report uses a custom popup or custom filter. CanStartBuild then lets the
		/// build proceed even if the database has no built hands.
		/// </summary>
		public bool ContainsStatsToBuild => CustomPopupDialog.Entity != null || CustomFilterDialog.Entity != null;

		public bool IsCustomPopupDialogAvailable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isCustomPopupDialogAvailable; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isCustomPopupDialogAvailable = value;
				RaisePropertyChanged("IsCustomPopupDialogAvailable");
			}
		}

		public bool IsCustomFilterDialogAvailable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isCustomFilterDialogAvailable; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isCustomFilterDialogAvailable = value;
				RaisePropertyChanged("IsCustomFilterDialogAvailable");
			}
		}

		/// <summary>
		/// A new RelayCommand is returned on each read. Its enabled state comes from
		/// CanBuildReport, which is re-evaluated after CommandManager.InvalidateRequerySuggested.
		/// </summary>
		public ICommand BuildReportCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new RelayCommand(BuildReport, CanBuildReport); }
		}

		public ICommand RebuildReportCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new RelayCommand(RebuildReport, CanRebuildReport); }
		}

		public ICommand StopCommand
		{
			// Enabled only while the build is working and the result is not yet being saved, so
			// cancelling cannot cut into the database write.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return new RelayCommand(() => _buildCancellationTokenSource.Cancel(), () => (BuildProgress?.IsWorking ?? false) && !_isSaving); }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void RebuildReport()
		{
			if (!CanStartBuild()) return;

			// The stored report is deleted on a worker task and awaited before the rebuild, so the
			// new result saved by BuildReportAsync is not removed afterwards.
			await Task.Factory.StartNew(DeleteReport);

			// The current options are saved first, so the builder works on the same report that is
			// stored.
			await BuildReportAsync(GetModel().SaveEntity());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void BuildReport()
		{
			if (!CanStartBuild()) return;

			await BuildReportAsync(GetModel().SaveEntity());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CheckDb()
		{
			// The database counts as usable only when it holds at least one built hand.
			return DatabaseService.GetBuiltHandsCount() > 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CanStartBuild()
		{
			// Blocks the build only when there are no built hands and no custom popup or filter to
			// build from.
			if (!CheckDb() && !ContainsStatsToBuild)
			{
				Workflow.Get<IMessageDialogService>().ShowOkDialog(ZenreVex.Properties.RangeResearch.EmptyDatabaseMsg);
				return false;
			}

			// An empty expression needs no check. A non-empty, unverified one is verified here,
			// and the build stops if verification still fails.
			if (!string.IsNullOrWhiteSpace(Expression.Value) && !Expression.IsVerified)
			{
				Expression.VerifyCommand.Execute(null);
				if (!Expression.IsVerified)
				{
					Workflow.Get<IMessageDialogService>().ShowOkDialog(ZenreVex.Properties.RangeResearch.VerifyExpressoinMsg);
					return false;
				}
			}

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task BuildReportAsync(RangeReport report)
		{
			RangeReportResult reportResult;
			// The previous result text and flag are cleared first, so CanBuildReport and
			// CanRebuildReport see a build in progress.
			BuildProgressResult = null;
			HasReportResult = false;
			// The total player count gives the observer, and so the progress bar, its upper bound.
			int count = Workflow.Get<PlayersRepository>().PlayersCount;
			var observer = new RangeReportBuildObserver(count);
			BuildProgress = new ProgressViewModel(observer);

			RangeReportBuilder rangeReportBuilder = new RangeReportBuilder(observer);

			// Forces WPF to requery the commands now that BuildProgress exists and IsWorking can
			// disable them.
			CommandManager.InvalidateRequerySuggested();

			_buildCancellationTokenSource = new CancellationTokenSource();

			// If the token is cancelled, whatever the builder returns is still wrapped, saved and
			// shown below.
			RangeReportResultData data = await rangeReportBuilder.BuildReportAsync(report, _buildCancellationTokenSource.Token);
			reportResult = new RangeReportResult()
			{
				Data = data,
				Header = new RangeReportResultHeader(report, data.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers, observer.HandsProcessed, DateTime.Now)
			};

			observer.OnSavingStarted();
			_isSaving = true;

			// The database save runs off the UI thread and is awaited, so the flags and text below
			// change only after it finishes.
			await Task.Factory.StartNew(() =>
			{
				Workflow.Get<IRangeResearchDbService>().SaveReport(reportResult);
			});

			_isSaving = false;
			observer.OnSavingCompleted();

			// A result with null data leaves the Build command available and the Rebuild command
			// disabled.
			if (reportResult.Data != null)
				HasReportResult = true;
			else
				HasReportResult = false;

			// Standard reports show loaded/processed players and the elapsed time, e.g.
			// LoadedPlayers 8 and 300 processed after 65 seconds give "8/300 <found>, 00:01:05".
			// Custom reports show found players and hands instead.
			if (!report.IsCustomFilterReport && !report.IsCustomPopupReport)
				BuildProgressResult = string.Format("{0}/{1} {2}, {3}", observer.LoadedPlayers, observer.PlayersProcessedWhileFinding, ZenreVex.Properties.RangeResearch.PlayersFound, observer.ElapsedTime.ToString("hh\\:mm\\:ss"));
			else
				BuildProgressResult = $"{observer.FoundPlayers} {ZenreVex.Properties.RangeResearch.PlayersFound}, {observer.HandsProcessed} {ZenreVex.Properties.RangeResearch.HandsProcessed}";

			CommandManager.InvalidateRequerySuggested();

			// Selecting the new result view model switches the view to the freshly built report.
			Result = new RangeReportResultViewModel(reportResult);
			Result.IsSelected = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveReport()
		{
			// Writes every option back into the model and saves it. It runs on each tracked option
			// change, so rapid edits save repeatedly.
			GetModel().SaveEntity();
		}

		public void OnPlayerDataLoaded()
		{
		}

		#region dialogs

		private void ObserveColorMarkers()
		{
			// Builds a new list each time, then puts an empty "no marker" entry at index 0. The
			// current selection is kept; only a null one defaults to the empty entry.
			AvailableColorMarkers = ConfigColorMarkers.I.ColorMarkers.ToList();
			AvailableColorMarkers.Insert(0, new ColorMarker() { Color = null });
			ColorMarker = ColorMarker ?? AvailableColorMarkers.First();
		}

		private void OnColorMarkerChanged(ConfigColorMarkers x)
		{
			ObserveColorMarkers();
		}

		private void OnGameTypesChanged(ConfigGameTypes x)
		{
			// Takes the configuration's list itself rather than a copy.
			AvailableGameTypes = ConfigGameTypes.I.GameTypes;
		}

		private void OnProfileAdded(PopupProfile x)
		{
			ObserveProfile();
		}

		private void OnProfileRemoved(PopupProfile x)
		{
			ObserveProfile();
		}

		private void OnProfileChanged(PopupProfile x)
		{
			ObserveProfile();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCustomPopupSelected(Popup popup)
		{
			// Choosing a popup clears the filter. If a result is already shown, its stored header
			// is updated and it is marked unloaded, so it is read again with the new popup.
			if (popup != null)
			{
				CustomFilterDialog.Entity = null;

				if (Result?.Result?.Header?.Report != null)
				{
					Result.Result.Header.Report.CustomPopup = popup;
					dbService.SaveReportHeader(Result.Result.Header);
					Result.IsLoaded = false;
				}
			}

			// A null popup (selection cleared) re-enables the filter dialog.
			IsCustomFilterDialogAvailable = popup == null;

			SaveReport();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnCustomFilterSelected(Filter filter)
		{
			// Mirrors OnCustomPopupSelected, but the header of an existing result is not touched.
			if (filter != null)
				CustomPopupDialog.Entity = null;

			IsCustomPopupDialogAvailable = filter == null;

			SaveReport();
		}
		#endregion

		#region player alias
		private void OnAliasAdded(PlayerAlias x)
		{
			ObserveAlias();
		}

		private void OnAliasRemoved(PlayerAlias x)
		{
			ObserveAlias();
		}

		private void OnAliasChanged(PlayerAlias x)
		{
			ObserveAlias();
		}

		private void ObserveProfile()
		{
			AvailableProfiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
		}

		private void ObserveAlias()
		{
			// The leading null is the "no alias" choice. Union drops any repeated alias, and
			// GetOrThrow fails if the alias repository is not registered.
			AvailableAliases = new List<PlayerAlias> { null }.Union(Workflow.GetOrThrow<Repository<PlayerAlias>>().ListObjects).ToList();
		}

		#endregion

		#region options
		/// <summary>
		/// Only these option properties trigger a save. Other notifications, such as progress and
		/// result updates, are ignored.
		/// </summary>
		private void ModelPropertyChanged(object a, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case "IsFish":
				case "SelectedAlias":
				case "IsReg":
				case "ColorMarker":
				case "GameType":
				case "Room":
					SaveReport();
					break;
			}
		}

		private void BaseStatsRange_PropertyChangedAction(BaseStatsRangeViewModel a)
		{
			SaveReport();
		}

		private void OnPackagePropertyChanged(object a, PropertyChangedEventArgs c)
		{
			SaveReport();
		}

		#endregion

		#region control states
		private bool IsGameTypeSelected()
		{
			return GameType != null;
		}

		private bool CanBuildReport()
		{
			// Build and Rebuild exclude each other: Build is offered only before a result exists,
			// Rebuild only after.
			if (HasReportResult)
				return false;

			if (!IsGameTypeSelected())
				return false;

			// With no build started yet, BuildProgress is null and the command stays enabled.
			if (BuildProgress != null)
				return !BuildProgress.IsWorking;

			return true;
		}

		private bool CanRebuildReport()
		{
			if (!HasReportResult)
				return false;

			if (!IsGameTypeSelected())
				return false;

			if (BuildProgress != null)
				return !BuildProgress.IsWorking;

			return true;
		}
		#endregion

		#region delete
		private void DeleteReport()
		{
			// Removes the stored report by the current model's Id, which RebuildReport does before
			// building again.
			Workflow.Get<IRangeResearchDbService>().DeleteReport(Model.Id);
		}
		#endregion
	}
}
