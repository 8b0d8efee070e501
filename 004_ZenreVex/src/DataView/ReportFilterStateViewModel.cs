/*
 * Keeps a report's active filter in sync across an editable filter view model, a list of removable
 * cells that show how the applied filter differs from a default one, a file dialog and a
 * recent-filters dialog. Every change, whether a commit from the editor, a cell removal, a reset,
 * or a loaded, saved or chosen file, ends in SetModel. SetModel compares the new filter with the
 * last applied one, rebuilds the cells, pushes the filter back to the editor and reports a
 * ReportFiltersStateInfo to the observer. Three boolean flags, each set while a commit, a cell
 * removal or a reset runs, stop these steps from feeding back into each other. A null filter and a
 * filter that hits all hands are treated as the same unfiltered state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.DataView.Reports;
using ZenreVex.Poker;
using ZenreVex.Properties;
using Microsoft.Practices.Prism;

namespace ZenreVex.DataView
{
    //ViewModel для состояния фильтра
    public class ReportFilterStateViewModel : ObservableObject, IActiveReportFilterProvider
    {
        /// <summary>
        /// Receives the state snapshot after each applied filter change; SetModel calls it with
        /// silent set to true.
        /// </summary>
        private readonly IReportFiltersStateChangedObserver _observer;

        /// <summary>
        /// Created on the first GetFilterState call and then reused, so every notification hands
        /// the observer the same instance with its fields overwritten.
        /// </summary>
        private ReportFiltersStateInfo _filterState;

        /// <summary>
        /// True while CommitApplyEvent runs. The filter then comes from the editor, so SetModel
        /// skips pushing it back, and closing the popup inside the commit does not start a second
        /// commit.
        /// </summary>
        private bool _isGetterApplyingEvent;
        /// <summary>
        /// True while RemoveFilterCell runs, so SetModel does not rebuild FilterCells after the
        /// removed cell was already taken out by hand.
        /// </summary>
        private bool _isSetterApplyingEvent;
        /// <summary>
        /// True while ResetFilter runs, so closing the popup during the reset does not commit the
        /// editor's current contents.
        /// </summary>
        private bool _isApplyingProgrammatically;

        /// <summary>
        /// Result of CloneByProto on the last applied filter, or null when nothing is applied.
        /// ActiveFilterChanged compares against this value, which is kept apart from the instance
        /// stored in ActiveFilter.
        /// </summary>
        private ReportFilter _activeFilter;

        private ReportFilterFileInfo _activeFileFilter;
        private ReportFilterViewModel _reportFilter;
        private ObservableCollection<ReportFilterCellViewModel> _filterCells;

        private ReportFilterFileDialogViewModel _fileDialog;
        private ReportLastFiltersDialogViewModel _lastFiltersDialog;

        private bool _isPopupOpened;

        public ReportFilterStateViewModel(IReportFiltersStateChangedObserver observer)
        {
            _observer = observer;
            FilterCells = new ObservableCollection<ReportFilterCellViewModel>();
            // Created before the first SetModel, whose filter cells read its action filter.
            ReportFilter = new ReportFilterViewModel(new ReportFilter(), true);
            // Each cell's remove command runs RemoveFilterCell with that cell.
            RemoveFilterCellCommand = new RelayCommand<ReportFilterCellViewModel>(RemoveFilterCell);

            // The file dialog receives this instance as well as raising the load and save events
            // handled below.
            FileDialog = new ReportFilterFileDialogViewModel(this);
            FileDialog.FiltersLoaded += OnFiltersLoaded;
            FileDialog.FilterSaved += OnFilterSaved;

            LastFiltersDialog = new ReportLastFiltersDialogViewModel();
            LastFiltersDialog.FilterSelected += OnLastFilterSelected;
        }

        /// <summary>
        /// True both for an edited, unsaved filter and for no filter at all, since every in-place
        /// change sets ActiveFileFilter to null.
        /// </summary>
        public bool IsCustomFilterSelected => ActiveFileFilter == null;

        public ReportFilterFileInfo ActiveFileFilter
        {
            get => _activeFileFilter;
            set
            {
                // Only a different value raises PropertyChanged and notifies the recent-filters
                // dialog; assigning the current file again does neither.
                if (_activeFileFilter != value)
                {
                    _activeFileFilter = value;
                    RaisePropertyChanged();
                    OnActiveFileFilterSwitched(value);
                }
            }
        }

        //Данные фильтров (без имени)
        public ReportFilterViewModel ReportFilter
        {
            get => _reportFilter;
            set
            {
                _reportFilter = value;
                RaisePropertyChanged();
            }
        }

        //Список активных ячеек фильтра
        public ObservableCollection<ReportFilterCellViewModel> FilterCells
        {
            get => _filterCells;
            set
            {
                _filterCells = value;
                RaisePropertyChanged();
            }
        }

        //Управление диалогом работы с файлом фильтров
        public ReportFilterFileDialogViewModel FileDialog
        {
            get => _fileDialog;
            set
            {
                _fileDialog = value;
                RaisePropertyChanged();
            }
        }

        //Диалог работы с предидущими фильтрами
        public ReportLastFiltersDialogViewModel LastFiltersDialog
        {
            get => _lastFiltersDialog;
            set
            {
                _lastFiltersDialog = value;
                RaisePropertyChanged();
            }
        }

        public bool IsPopupOpened
        {
            get => _isPopupOpened;
            set
            {
                // PropertyChanged is raised even when the value is unchanged, but the close
                // handling runs only on an actual change.
                var changed = _isPopupOpened != value;

                _isPopupOpened = value;
                RaisePropertyChanged();
                if (changed)
                    OnIsPopupOpenedChanged(!value, value);
            }
        }

        /// <summary>
        /// A new RelayCommand is created on each read of this property, as with ResetFilterCommand.
        /// </summary>
        public ICommand ApplyFilterCommand => new RelayCommand(CommitApplyEvent);

        public ICommand ResetFilterCommand => new RelayCommand(ResetFilter);

        public RelayCommand<ReportFilterCellViewModel> RemoveFilterCellCommand { get; set; }

        /// <summary>
        /// Returns to the unfiltered state: closes the popup without committing, clears the file
        /// and applied filter, then loads a new default filter into the editor. The explicit
        /// ApplyActiveFilter(null) is needed because SetModel returns early when nothing was
        /// applied or the applied filter already hits all hands, which would leave the editor
        /// showing the old edits.
        /// </summary>
        private void ResetFilter()
        {
            _isApplyingProgrammatically = true;

            IsPopupOpened = false;
            RevertToDefault();
            ApplyActiveFilter(null);

            _isApplyingProgrammatically = false;
        }

        /// <summary>
        /// Takes the editor's current model as the new filter. It is applied only when it differs
        /// from the last applied filter, and applying it detaches any file filter, so the result
        /// counts as a custom filter. Runs from ApplyFilterCommand and when the popup closes.
        /// </summary>
        private void CommitApplyEvent()
        {
            _isGetterApplyingEvent = true;

            IsPopupOpened = false;

            var filter = ReportFilter?.GetModel();

            if (ActiveFilterChanged(filter))
                FilterChangedInPlaceSilently(filter);

            _isGetterApplyingEvent = false;
        }

        /// <summary>
        /// Removes one cell, clears the matching condition directly on the editor's model through
        /// the cell's ClearValueAction, then applies that model as a custom filter. Because the
        /// cell is removed by hand, the flag keeps SetModel from rebuilding the whole list.
        /// </summary>
        private void RemoveFilterCell(ReportFilterCellViewModel viewModel)
        {
            _isSetterApplyingEvent = true;
            FilterCells.Remove(viewModel);

            var filter = ReportFilter.GetModel();

            viewModel.ClearValueAction(filter);
            ActiveFileFilter = null;
            // Called explicitly because the ActiveFileFilter setter notifies the dialog only when
            // the value actually changes.
            LastFiltersDialog.HandleActiveFilterSwitched(null);
            FilterChangedInPlaceSilently(filter);
            _isSetterApplyingEvent = false;
        }

        /// <summary>
        /// Closing the popup commits the edits, except when the close comes from CommitApplyEvent
        /// itself or from ResetFilter; opening it does nothing here.
        /// </summary>
        private void OnIsPopupOpenedChanged(bool oldValue, bool newValue)
        {
            if (!newValue)
            {
                if (!_isGetterApplyingEvent)
                {
                    if (!_isApplyingProgrammatically)
                    {
                        CommitApplyEvent();
                    }
                }
            }
        }

        private void OnActiveFileFilterSwitched(ReportFilterFileInfo value)
        {
            LastFiltersDialog.HandleActiveFilterSwitched(ActiveFileFilter);
        }

        /// <summary>
        /// Ignores a null or empty list; otherwise hands the list to the recent-filters dialog and
        /// makes its first entry the active filter.
        /// </summary>
        private void OnFiltersLoaded(List<ReportFilterFileInfo> filters)
        {
            if (filters == null || filters.Count == 0)
            {
                return;
            }

            LastFiltersDialog.HandleFiltersLoaded(filters);
            ChangeFilter(filters[0], silent: true);
        }

        private void OnFilterSaved(ReportFilterSavedAsEventArgs e)
        {
            // A changed path with a non-null previous path means an existing file was saved under
            // a new name, so the dialog's entry is renamed; a first save has no previous path and
            // skips this.
            if (e.NewPath != e.PreviousPath && e.PreviousPath != null)
            {
                LastFiltersDialog.HandleFilterFileNameChanged(e.ReportFilterFileInfo, e.PreviousPath);
            }

            // When no file was active, the saved custom filter is reported to the dialog before
            // the file becomes the active one.
            if (ActiveFileFilter == null)
            {
                LastFiltersDialog.HandleActiveFilterSwitched(e.ReportFilterFileInfo);
            }

            ActiveFileFilter = e.ReportFilterFileInfo;
        }

        private void OnLastFilterSelected(ReportFilterFileInfo filter)
        {
            ChangeFilter(filter);
        }

        private void ReapplyFilter()
        {
            // Requires ActiveFileFilter to be non-null, which OnFilterFileChanged checks. The file
            // is reloaded only when its filter differs from the applied one.
            if (ActiveFilterChanged(ActiveFileFilter.Filter))
                ChangeFilter(ActiveFileFilter);
        }

        private void RevertToDefault()
        {
            ActiveFileFilter = null;
            SetModel(null);
        }

        private void FilterChangedInPlaceSilently(ReportFilter filter)
        {
            // For edits made in place: the filter no longer matches a saved file, so the file is
            // detached before applying.
            ActiveFileFilter = null;
            SetModel(filter);
        }

        private void ChangeFilter(ReportFilterFileInfo filterFile, bool silent = true)
        {
            // The applied filter is the result of CloneByProto on the file's filter, not the
            // file's Filter instance itself.
            ActiveFileFilter = filterFile;
            SetModel(filterFile != null ? filterFile.Filter.CloneByProto() : null);
        }

        /// <summary>
        /// Only setter property that works for all filter change types
        /// </summary>
        private void SetModel(ReportFilter filter)
        {
            // Nothing applied and nothing requested: no cells, no editor change and no
            // notification.
            if (filter == null && _activeFilter == null)
                return;

            // Example: with nothing applied, a file whose filter hits all hands counts as
            // unchanged. ActiveFileFilter may then already point at that file while the cells,
            // ActiveFilter and the observer stay as they were.
            if (!ActiveFilterChanged(filter))
                return;

            // Cells are built from the passed filter before it is stored; CreateFilterCells also
            // reads the editor's action filter.
            if (!_isSetterApplyingEvent)
                UpdateFilterCellsActiveFilterState(filter);

            _activeFilter = filter != null ? filter.CloneByProto() : null;
            ActiveFilter = filter;

            // Skipped during a commit, because the filter was just read from the editor.
            if (!_isGetterApplyingEvent)
                ApplyActiveFilter(filter);

            // The observer is notified last, after the cells, stored filter and editor reflect the
            // change, so GetFilterState reads the new values.
            _observer.OnReportFiltersStateChanged(GetFilterState(), silent: true);
        }

        //Выяснить, применившийся фильтр изменился
        private bool ActiveFilterChanged(ReportFilter filter)
        {
            // Treats null and a filter that hits all hands as the same unfiltered state. Cases:
            // null against null is unchanged; null against X changes unless X hits all hands; A
            // against null changes unless A hits all hands; otherwise the result is the negation
            // of Equals.
            if (_activeFilter == null)
            {
                if (filter == null)
                    return false;

                return !filter.HitsAllHands();
            }

            if (filter == null)
                return !_activeFilter.HitsAllHands();

            return !filter.Equals(_activeFilter);
        }

        private void ApplyActiveFilter(ReportFilter filter)
        {
            // A null filter is replaced by a new default ReportFilter, so the editor always
            // receives a model.
            if (filter == null)
                filter = new ReportFilter();

            // Creates the editor view model only when none exists. Otherwise it updates the
            // existing one, so the ReportFilter property keeps the same object and raises no
            // change.
            if (ReportFilter == null)
            {
                ReportFilter = new ReportFilterViewModel(filter, true);
                return;
            }

            ReportFilter.Model = filter;
            ReportFilter.SetModel(filter);
        }

        private void OnFilterFileChanged(ReportFilterFileInfo filterFile)
        {
            // Reacts only to a change in the currently active file; null and other files are
            // ignored.
            if (filterFile == null)
                return;

            if (filterFile != ActiveFileFilter)
                return;

            ReapplyFilter();
        }

        private ReportFiltersStateInfo GetFilterState()
        {
            if (_filterState == null)
                _filterState = new ReportFiltersStateInfo();

            // CustomFilter is set only for an unsaved filter that actually restricts hands. With a
            // file active it stays null, and the file path is reported instead.
            _filterState.CustomFilter = ActiveFileFilter == null && ActiveFilter != null && !ActiveFilter.HitsAllHands()
                ? ActiveFilter
                : null;
            _filterState.ActiveFilterFile = ActiveFilterFilePath;
            // Lists the recent entries' file names in the dialog's order.
            _filterState.LastFiltersFiles = LastFiltersDialog.LastFilters.Select(x => x.Model.FileName).ToList();

            return _filterState;
        }

        /// <summary>
        /// Holds the instance passed to SetModel, not the clone kept in _activeFilter, and is null
        /// when nothing is applied.
        /// </summary>
        public ReportFilter ActiveFilter { get; private set; }

        /// <summary>
        /// Null when no file filter is active.
        /// </summary>
        public string ActiveFilterFilePath => ActiveFileFilter?.FileName;

        /// <summary>
        /// Setup filter cells that contains information about current, active filter.
        /// </summary>
        private IEnumerable<ReportFilterCellViewModel> CreateFilterCells(ReportFilter filter)
        {
            // Each field of the filter is compared with a new default ReportFilter. Each differing
            // field yields one cell with a label and a reset action that assigns that field's
            // default value. Being an iterator, this method runs only when
            // UpdateFilterCellsActiveFilterState enumerates it.
            var def = new ReportFilter();
            // Holds the single default instance whose values the reset lambdas assign later, when
            // a cell is removed.
            var defFilterWrapper = new
            {
                Def = def,
                DefHandFilter = def.ReportHandDataFilter,
                DefTrnyFilter = def.TournamentInfoFilter
            };

            var filterHand = filter.ReportHandDataFilter;
            var filterTrny = filter.TournamentInfoFilter;

            if (filterHand.Room != defFilterWrapper.DefHandFilter.Room)
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.Room}: {filterHand.Room.Value.FullName()}",
                    x => x.ReportHandDataFilter.Room = defFilterWrapper.DefHandFilter.Room
                );

            // Range fields yield a cell only when Overlaps with the default range returns false.
            if (!filterHand.FishCount.Overlaps(defFilterWrapper.DefHandFilter.FishCount))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.FishCount}: {filterHand.FishCount.ToStringRounded()}",
                    x => x.ReportHandDataFilter.FishCount = defFilterWrapper.DefHandFilter.FishCount
                );

            if (!filterHand.BbAmount.Overlaps(defFilterWrapper.DefHandFilter.BbAmount))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.BigBlindSize}: {filterHand.BbAmount.ToStringRounded()}",
                    x => x.ReportHandDataFilter.BbAmount = defFilterWrapper.DefHandFilter.BbAmount
                );

            if (!filterHand.PlayersInHand.Overlaps(defFilterWrapper.DefHandFilter.PlayersInHand))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.PlayersInHand}: {filterHand.PlayersInHand.ToStringRounded()}",
                    x => x.ReportHandDataFilter.PlayersInHand = defFilterWrapper.DefHandFilter.PlayersInHand
                );

            if (!filterHand.TableSize.Overlaps(defFilterWrapper.DefHandFilter.TableSize))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.TableSize}: {filterHand.TableSize.ToStringRounded()}",
                    x => x.ReportHandDataFilter.TableSize = defFilterWrapper.DefHandFilter.TableSize
                );

            if (!filterHand.InitialStacksize.Overlaps(defFilterWrapper.DefHandFilter.InitialStacksize))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.PopupHudEditor.InitialStacksize}: {filterHand.InitialStacksize.ToStringRounded()}",
                    x => x.ReportHandDataFilter.InitialStacksize = defFilterWrapper.DefHandFilter.InitialStacksize
                );

            // Any set distance yields a cell; clearing sets it back to null.
            if (filterHand.DistanceToFish.HasValue)
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.DistanceToFish}: {filterHand.DistanceToFish}",
                    x => x.ReportHandDataFilter.DistanceToFish = default(int?)
                );

            if (!filterHand.MaxFishVpip.Overlaps(defFilterWrapper.DefHandFilter.MaxFishVpip))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.FishVpip}: {filterHand.MaxFishVpip.ToStringRounded()}",
                    x => x.ReportHandDataFilter.MaxFishVpip = defFilterWrapper.DefHandFilter.MaxFishVpip
                );

            if (!filterHand.CurrentSessionLengthMinutes.Overlaps(defFilterWrapper.DefHandFilter.CurrentSessionLengthMinutes))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.CurrentSessionLengthMinutes}: {filterHand.CurrentSessionLengthMinutes.ToStringRounded()}",
                    x => x.ReportHandDataFilter.CurrentSessionLengthMinutes =
                        defFilterWrapper.DefHandFilter.CurrentSessionLengthMinutes
                );

            // The hour window shows when either end is nonzero. For example, 9 and 17 give
            // 09:00-17:00; clearing sets both to 0.
            if (filterHand.DatePlayedHourLeft != 0 || filterHand.DatePlayedHourRight != 0)
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.DateTimeHourPlayed}: " +
                    $"{filterHand.DatePlayedHourLeft:00}:00-" +
                    $"{filterHand.DatePlayedHourRight:00}:00",
                    x =>
                    {
                        x.ReportHandDataFilter.DatePlayedHourLeft = 0;
                        x.ReportHandDataFilter.DatePlayedHourRight = 0;
                    }
                );

            // Boolean conditions from here on yield a cell only when true and clear back to false.
            if (filterHand.IsZoom)
                yield return new ReportFilterCellViewModel(Properties.Poker.IsZoom,
                    x => x.ReportHandDataFilter.IsZoom = default(bool));

            if (filterHand.IsCap)
                yield return new ReportFilterCellViewModel(Properties.Poker.IsCap,
                    x => x.ReportHandDataFilter.IsCap = default(bool));

            if (filterHand.IsRegularTable)
                yield return new ReportFilterCellViewModel(Properties.Poker.RegularTable,
                    x => x.ReportHandDataFilter.IsRegularTable = default(bool));

            if (filterHand.IsLimit)
                yield return new ReportFilterCellViewModel(Properties.Poker.IsLimit,
                    x => x.ReportHandDataFilter.IsLimit = default(bool));

            if (filterHand.IsPotLimit)
                yield return new ReportFilterCellViewModel(Properties.Poker.IsPotLimit,
                    x => x.ReportHandDataFilter.IsPotLimit = default(bool));

            if (filterHand.IsNoLimit)
                yield return new ReportFilterCellViewModel(Properties.Poker.IsNoLimit,
                    x => x.ReportHandDataFilter.IsNoLimit = default(bool));

            if (filterHand.IsHoldem)
                yield return new ReportFilterCellViewModel(Properties.Poker.IsHoldem,
                    x => x.ReportHandDataFilter.IsHoldem = default(bool));

            if (filterHand.IsOmaha)
                yield return new ReportFilterCellViewModel(Properties.Poker.IsOmaha,
                    x => x.ReportHandDataFilter.IsOmaha = default(bool));

            // Rebuys are held on the filter itself rather than on its hand data filter, and use
            // IsRebuysRangeDefault instead of an overlap test.
            if (!filter.IsRebuysRangeDefault)
                yield return new ReportFilterCellViewModel($"{Properties.Poker.Rebuys}: {filter.RebuysRange.ToStringRounded()}",
                    x => x.RebuysRange = defFilterWrapper.Def.RebuysRange);

            if (filterHand.WentToShowdown.HasValue)
                yield return new ReportFilterCellViewModel($"{Properties.Poker.WentToShowdown}: {filterHand.WentToShowdown.Value}",
                    x => x.ReportHandDataFilter.WentToShowdown = default(bool?));

            if (filterHand.SomeonePostedBlindsOutOfQueue)
                yield return new ReportFilterCellViewModel(Properties.Poker.BlindPostersOutOfQueue,
                    x => x.ReportHandDataFilter.SomeonePostedBlindsOutOfQueue = default(bool));

            if (filterHand.WonHand)
                yield return new ReportFilterCellViewModel(Properties.Poker.WonHand,
                    x => x.ReportHandDataFilter.WonHand = default(bool));

            if (filterHand.IsInPositionFlop)
                yield return new ReportFilterCellViewModel(Properties.Poker.IsInPositionFlop,
                    x => x.ReportHandDataFilter.IsInPositionFlop = default(bool));

            if (filterHand.IsOutOfPositionFlop)
                yield return new ReportFilterCellViewModel(Properties.Poker.IsOutOfPositionOnFlop,
                    x => x.ReportHandDataFilter.IsOutOfPositionFlop = default(bool));

            if (filterHand.PlayerPositions != defFilterWrapper.DefHandFilter.PlayerPositions)
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.Positions}: {filterHand.PlayerPositions.GetDescription()}",
                    x => x.ReportHandDataFilter.PlayerPositions = defFilterWrapper.DefHandFilter.PlayerPositions
                );

            if (filterHand.PositionsOfFirstRaiser != defFilterWrapper.DefHandFilter.PositionsOfFirstRaiser)
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.FirstRaiserPositionLower}: {filterHand.PositionsOfFirstRaiser.GetDescription()}",
                    x => x.ReportHandDataFilter.PositionsOfFirstRaiser = defFilterWrapper.DefHandFilter.PositionsOfFirstRaiser
                );

            // A non-empty preflop range is shown as its range string, passed through CutOverflow
            // with 50.
            if (filterHand.PreflopRange != null && !filterHand.PreflopRange.IsEmpty)
                yield return new ReportFilterCellViewModel(filterHand.PreflopRange.ToRangeString().CutOverflow(50),
                    x => x.ReportHandDataFilter.PreflopRange = null);

            // Action filter cells come from the editor's action filter view model, given the
            // applied filter's action filter.
            foreach (var cell in ReportFilter.ReportHandDataFilter.ActionFilter.ToFilterCells(filterHand.ActionFilter))
                yield return cell;

            // Tournament conditions follow, compared with the default filter's tournament info
            // filter.
            if (!filterTrny.BuyIn.Overlaps(defFilterWrapper.DefTrnyFilter.BuyIn))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.BuyIn}: {filterTrny.BuyIn.ToStringRounded()}",
                    x => x.TournamentInfoFilter.BuyIn = defFilterWrapper.DefTrnyFilter.BuyIn
                );

            if (filterTrny.Room != defFilterWrapper.Def.TournamentInfoFilter.Room)
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.Room}: {filterTrny.Room.Value.FullName()}",
                    x => x.TournamentInfoFilter.Room = defFilterWrapper.DefTrnyFilter.Room
                );

            if (!filterTrny.InitialStacksizeInBb.Overlaps(defFilterWrapper.DefTrnyFilter.InitialStacksizeInBb))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.InitialTrnyStacksizeInBb}: {filterTrny.InitialStacksizeInBb.ToStringRounded()}",
                    x => x.TournamentInfoFilter.InitialStacksizeInBb =
                        defFilterWrapper.DefTrnyFilter.InitialStacksizeInBb
                );

            if (!filterTrny.TotalPlayers.Overlaps(defFilterWrapper.DefTrnyFilter.TotalPlayers))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.TotalPlayerInTrny}: {filterTrny.TotalPlayers.ToStringRounded()}",
                    x => x.TournamentInfoFilter.TotalPlayers = defFilterWrapper.DefTrnyFilter.TotalPlayers
                );

            if (!filterTrny.TableSize.Overlaps(defFilterWrapper.DefTrnyFilter.TableSize))
                yield return new ReportFilterCellViewModel(
                    $"{Properties.Poker.TableSize}: {filterTrny.TableSize.ToStringRounded()}",
                    x => x.TournamentInfoFilter.TableSize = defFilterWrapper.DefTrnyFilter.TableSize
                );

            if (filterTrny.HasBounty)
                yield return new ReportFilterCellViewModel(Properties.Poker.HasBounty,
                    x => x.TournamentInfoFilter.HasBounty = default(bool));
        }

        //Обновить ячейки, отображающие изменения стартового состояния
        private void UpdateFilterCellsActiveFilterState(ReportFilter filter)
        {
            // Clears first, so a null filter leaves the list empty; otherwise the list is refilled
            // from CreateFilterCells.
            FilterCells.Clear();

            if (filter == null)
                return;

            FilterCells.AddRange(CreateFilterCells(filter));
        }
    }
}
