/*
 * Edits one filter's per-street action options (preflop, flop, turn, river) and tracks which
 * action, action row and street are selected. SetModel builds one StreetFilterOptionsViewModel per
 * street from the Filter and subscribes to their change events, so IsDefault is recomputed
 * whenever rows, actions or street details change. GetModel writes the streets back into a Filter.
 * Selection arrives through OnSelectionInitiated or the event aggregator, and is kept to one
 * action and one row at a time.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    public class FilterActionTabViewModel : ViewModelBase<Filter>, ISelectable, ISelectionScope, IUndoRedoScope
    {
        public UndoRedoManager UndoRedoManager { get; set; }
        /// <summary>
        /// Starts with an empty delegate, so Selected(this) can be invoked without a null check
        /// even when nothing is subscribed.
        /// </summary>
        public event Action<FilterActionTabViewModel> Selected = delegate {  };

        /// <summary>
        /// The manager comes before SetModel, which hands it to the streets.
        /// </summary>
        public FilterActionTabViewModel(Filter model, UndoRedoManager undoRedoManager, bool isEditable, object parent)
        {
            UndoRedoManager = undoRedoManager;
            Parent = parent;
            // Model is assigned before SetModel runs, so the base class holds the filter while the
            // street view models are built from it.
            Model = model;
            SetModel(model);
            // Both handlers check membership first. Selection only happens for actions found in
            // this filter's streets, and unselection only when the action is the current one.
            // Other filters' actions broadcast on the same event are ignored.
            Workflow.EventAggregator.GetEvent<ActionInFilterSelected>().Subscribe(SelectNotNullAction);
            Workflow.EventAggregator.GetEvent<ActionInFilterUnselected>().Subscribe(UnselectSelectedAction);
        }

        public override void SetModel(Filter model)
        {
            // While this is true, UpdateIsDefault does nothing. The streets are replaced one at a
            // time, so an earlier recompute could read a mix of new and old streets. The single
            // call after the flag is cleared computes IsDefault once all four exist.
            isModelUpdating = true;

            // A street missing from the filter gets an empty StreetFilterOptions, so every street
            // always has a view model and the other methods never find a null street.
            PreflopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Preflop) ?? new StreetFilterOptions(), Streets.Preflop, UndoRedoManager);
            FlopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Flop) ?? new StreetFilterOptions(), Streets.Flop, UndoRedoManager);
            TurnOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Turn) ?? new StreetFilterOptions(), Streets.Turn, UndoRedoManager);
            RiverOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.River) ?? new StreetFilterOptions(), Streets.River, UndoRedoManager);

            // Handlers are attached to the new streets only; handlers on view models
            // replaced by an earlier SetModel call are not removed here.
            PreflopOptions.StreetDetails.IsDefaultChanged += UpdateIsDefault;
            FlopOptions.StreetDetails.IsDefaultChanged += UpdateIsDefault;
            TurnOptions.StreetDetails.IsDefaultChanged += UpdateIsDefault;
            RiverOptions.StreetDetails.IsDefaultChanged += UpdateIsDefault;
            foreach (var street in new[] { PreflopOptions, FlopOptions, TurnOptions, RiverOptions })
            {
                // Adding or removing rows or actions on any street recomputes IsDefault; the
                // handlers ignore which row or action changed.
                street.ActionRowsChanged += ActionRows_OnCollectionChanged;
                street.ActionsChanged += ActionOptions_OnCollectionChanged;
            }

            IsStreetsOr = model.IsStreetsOR;

            isModelUpdating = false;

            UpdateIsDefault();
        }

        /// <summary>
        /// Rebuilds the filter's Streets list from scratch, in preflop, flop, turn, river order,
        /// and adds only streets that are not default. Example: if only the turn has an action,
        /// Streets ends up with one entry; if all four are default, the list is empty.
        /// </summary>
        public override Filter GetModel(Filter model)
        {
            model.Streets.Clear();

            var streetModel = PreflopOptions.GetModel();
            if (!streetModel.IsDefault()) model.Streets.Add(streetModel);
            streetModel = FlopOptions.GetModel();
            if (!streetModel.IsDefault()) model.Streets.Add(streetModel);
            streetModel = TurnOptions.GetModel();
            if (!streetModel.IsDefault()) model.Streets.Add(streetModel);
            streetModel = RiverOptions.GetModel();
            if (!streetModel.IsDefault()) model.Streets.Add(streetModel);

            model.IsStreetsOR = IsStreetsOr;

            return model;
        }

        /// <summary>
        /// Selected fires only on a change from false to true. PropertyChanged is raised on every
        /// set, even when the value is unchanged.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set {
                if (isSelected != value)
                {
                    isSelected = value;
                    if (value) Selected(this);
                }
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsStreetsOr
        {
            get => isStreetsOr;
            set { isStreetsOr = value; RaisePropertyChanged("IsStreetsOr"); }
        }
        
        public bool IsDefault
        {
            get => isDefault;
            set { isDefault = value; RaisePropertyChanged("IsDefault"); }
        }
        
        public StreetFilterOptionsViewModel PreflopOptions
        {
            get => preflopOptions;
            set { preflopOptions = value; RaisePropertyChanged("PreflopOptions"); }
        }

        public StreetFilterOptionsViewModel FlopOptions
        {
            get => flopOptions;
            set { flopOptions = value; RaisePropertyChanged("FlopOptions"); }
        }

        public StreetFilterOptionsViewModel TurnOptions
        {
            get => turnOptions;
            set { turnOptions = value; RaisePropertyChanged("TurnOptions"); }
        }

        public StreetFilterOptionsViewModel RiverOptions
        {
            get => riverOptions;
            set { riverOptions = value; RaisePropertyChanged("RiverOptions"); }
        }

        public ActionInFilterViewModel SelectedAction
        {
            get => selectedAction;
            set { selectedAction = value; RaisePropertyChanged("SelectedAction"); }
        }

        /// <summary>
        /// Setting the same row again does nothing. A new row also moves SelectedStreet to that
        /// row's parent street; null clears it.
        /// </summary>
        public ActionRowViewModel SelectedActionRow
        {
            get => selectedActionRow;
            set {
                if (selectedActionRow != value)
                {
                    selectedActionRow = value;
                    RaisePropertyChanged("SelectedActionRow");
                    UpdateSelectStreet(value);
                }
            }
        }

        public StreetFilterOptionsViewModel SelectedStreet
        {
            get => selectedStreet;
            set { selectedStreet = value; RaisePropertyChanged("SelectedStreet"); }
        }

        /// <summary>
        /// Selecting an action also selects the row that holds it, so action and row stay
        /// consistent. A source of any other type is ignored.
        /// </summary>
        public void OnSelectionInitiated(SelectionInitiatedArgs args)
        {
            if (args.Source is ActionInFilterViewModel)
            {
                SelectAction(args.Source as ActionInFilterViewModel);
                SelectActionRow(GetParentActionRow(args.Source as ActionInFilterViewModel));
            }
            else if (args.Source is ActionRowViewModel)
            {
                SelectActionRow(args.Source as ActionRowViewModel);
            }
        }

        /// <summary>
        /// Deselects the previous action before marking the new one, keeping at most one selected.
        /// Passing null only clears the selection. The IsSelected check avoids setting a flag that
        /// is already true.
        /// </summary>
        public void SelectAction(ActionInFilterViewModel action)
        {
            if (action == SelectedAction) return;

            if (SelectedAction != null)
            {
                SelectedAction.IsSelected = false;
            }
            SelectedAction = action;
            if (action != null && !action.IsSelected) action.IsSelected = true;
        }

        /// <summary>
        /// Same pattern as SelectAction, for rows; assigning SelectedActionRow also updates
        /// SelectedStreet.
        /// </summary>
        public void SelectActionRow(ActionRowViewModel actionRow)
        {
            if (actionRow == SelectedActionRow) return;

            if (SelectedActionRow != null)
                SelectedActionRow.IsSelected = false;

            SelectedActionRow = actionRow;

            if(actionRow != null && !actionRow.IsSelected)
                actionRow.IsSelected = true;
        }

        /// <summary>
        /// Searches preflop through river and returns the first row whose Actions contains the
        /// action, or null if no street holds it.
        /// </summary>
        public ActionRowViewModel GetParentActionRow(ActionInFilterViewModel action)
        {
            var actionRow = PreflopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            if (actionRow != null) return actionRow;
            actionRow = FlopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            if (actionRow != null) return actionRow;
            actionRow = TurnOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
            if (actionRow != null) return actionRow;
            return RiverOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action));
        }
        
        /// <summary>
        /// Membership test over all four streets' rows, used to ignore rows that belong to other
        /// filters.
        /// </summary>
        public bool Contains(ActionRowViewModel actionRow)
        {
            if (PreflopOptions.ActionRows.Contains(actionRow)) return true;
            if (FlopOptions.ActionRows.Contains(actionRow)) return true;
            if (TurnOptions.ActionRows.Contains(actionRow)) return true;
            return RiverOptions.ActionRows.Contains(actionRow);
        }

        /// <summary>
        /// True if any row of any street contains the action; this guards the aggregator's
        /// selection handler.
        /// </summary>
        public bool Contains(ActionInFilterViewModel action)
        {
            if (PreflopOptions.ActionRows.Any(x => x.Actions.Contains(action))) return true;
            if (FlopOptions.ActionRows.Any(x => x.Actions.Contains(action))) return true;
            if (TurnOptions.ActionRows.Any(x => x.Actions.Contains(action))) return true;
            return RiverOptions.ActionRows.Any(x => x.Actions.Contains(action));
        }

        /// <summary>
        /// IsDefault is true only when every row on every street has zero actions and every
        /// street's details are default. A street with no rows counts as empty, because All on an
        /// empty sequence is true. Example: a single action in one turn row makes it false.
        /// </summary>
        private void UpdateIsDefault()
        {
            if(!isModelUpdating)
            {
                IsDefault =
                    PreflopOptions.ActionRows.All(x => x.Actions.Count == 0) && PreflopOptions.StreetDetails.IsDefault &&
                    FlopOptions.ActionRows.All(x => x.Actions.Count == 0) && FlopOptions.StreetDetails.IsDefault &&
                    TurnOptions.ActionRows.All(x => x.Actions.Count == 0) && TurnOptions.StreetDetails.IsDefault &&
                    RiverOptions.ActionRows.All(x => x.Actions.Count == 0) && RiverOptions.StreetDetails.IsDefault;
            }
        }

        #region Private methods

        /// <summary>
        /// A null row gives a null street. The cast throws InvalidCastException if the row's Parent
        /// is not a StreetFilterOptionsViewModel.
        /// </summary>
        private void UpdateSelectStreet(ActionRowViewModel a)
        {
            SelectedStreet = (StreetFilterOptionsViewModel)a?.Parent;
        }

        /// <summary>
        /// Selects the row only if it belongs to one of this filter's streets.
        /// </summary>
        private void SelectNotNullActionRow(ActionRowViewModel a)
        {
            if (Contains(a))
            {
                SelectActionRow(a);
            }
        }

        private void SelectNotNullAction(ActionInFilterViewModel a)
        {
            if (Contains(a))
            {
                SelectAction(a);
            }
        }

        /// <summary>
        /// Clears the selection only when the unselected action is the current one, so unselecting
        /// some other action leaves this selection alone.
        /// </summary>
        private void UnselectSelectedAction(ActionInFilterViewModel a)
        {
            if (SelectedAction == a)
            {
                SelectAction(null);
            }
        }

        /// <summary>
        /// Clears the row selection only when the given row is the current one.
        /// </summary>
        private void UnselectSelectedActionRow(ActionRowViewModel a)
        {
            if (SelectedActionRow == a)
            {
                SelectActionRow(null);
            }
        }

        /// <summary>
        /// The changed row is not used; IsDefault is always recomputed over all streets.
        /// </summary>
        private void ActionRows_OnCollectionChanged(ActionRowViewModel a)
        {
            UpdateIsDefault();
        }

        private void ActionOptions_OnCollectionChanged(ActionInFilterViewModel a)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Recomputes IsDefault, ignoring which action was added.
        /// </summary>
        private void ActionOptions_OnAdded(ActionInFilterViewModel a)
        {
            UpdateIsDefault();
        }

        #endregion

        /// <summary>
        /// Set only for the duration of SetModel, to suppress IsDefault recomputation while the
        /// streets are being replaced.
        /// </summary>
        private bool isModelUpdating;
        private bool isSelected;
        private bool isStreetsOr;
        private bool isDefault;

        private StreetFilterOptionsViewModel preflopOptions;
        private StreetFilterOptionsViewModel flopOptions;
        private StreetFilterOptionsViewModel turnOptions;
        private StreetFilterOptionsViewModel riverOptions;
        /// <summary>
        /// The single selected action and row, kept in step by SelectAction and SelectActionRow.
        /// </summary>
        private ActionInFilterViewModel selectedAction;
        private ActionRowViewModel selectedActionRow;
        /// <summary>
        /// Derived from SelectedActionRow's parent; it is not set directly by the selection
        /// methods.
        /// </summary>
        private StreetFilterOptionsViewModel selectedStreet;
    }
}
