/*
 * Edits one street's conditions in a filter as three nested view models: the street holds rows of
 * actions plus its board details. SetModel rebuilds the child view models from a model, and
 * GetModel builds new model objects from them. Every insert or remove pushes its inverse onto the
 * shared UndoRedoManager and raises a change event. A row reports its action changes through its
 * Parent to the street's ActionsChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The conditions of a filter on one street: its rows of actions and its details. Adding and
    /// removing rows and actions is undoable.
    /// </summary>
    public class StreetFilterOptionsViewModel : ViewModelBase<StreetFilterOptions>
    {
        /// <summary>
        /// Street and UndoRedoManager are set before SetModel because SetModel hands the manager to
        /// each row. Without it, the rows' edits would push no undo steps.
        /// </summary>
        public StreetFilterOptionsViewModel(StreetFilterOptions model, Streets street, UndoRedoManager undoRedoManager)
        {
            Street = street;
            UndoRedoManager = undoRedoManager;
            Model = model;
            SetModel(model);
        }

        public Streets Street { get; }

        public UndoRedoManager UndoRedoManager { get; }

        public ObservableCollection<ActionRowViewModel> ActionRows { get; } = new ObservableCollection<ActionRowViewModel>();

        public StreetDetailsViewModel StreetDetails { get; private set; }

        /// <summary>
        /// Raised when a row, or an action in one of the rows, is added or removed.
        /// </summary>
        public event Action<ActionRowViewModel> ActionRowsChanged = delegate { };
        /// <summary>
        /// The empty delegate lets the event be raised without a null check. Rows raise it through
        /// OnActionsChanged.
        /// </summary>
        public event Action<ActionInFilterViewModel> ActionsChanged = delegate { };

        internal void OnActionsChanged(ActionInFilterViewModel action) => ActionsChanged(action);

        /// <summary>
        /// Replaces every row without pushing undo steps or raising ActionRowsChanged. A null
        /// StreetDetails becomes a default one.
        /// </summary>
        public override void SetModel(StreetFilterOptions model)
        {
            ActionRows.Clear();
            foreach (var row in model.ActionRows)
                ActionRows.Add(new ActionRowViewModel(row, UndoRedoManager) { Parent = this });
            StreetDetails = new StreetDetailsViewModel(model.StreetDetails ?? new StreetDetails());
        }

        /// <summary>
        /// A new StreetFilterOptions of the street; rows left without actions are dropped.
        /// </summary>
        public override StreetFilterOptions GetModel(StreetFilterOptions model)
        {
            // The model argument is ignored and a fresh object is built. A row left empty, such as
            // one from AddActionRow that never got an action, is dropped here.
            return new StreetFilterOptions
            {
                Street = Street,
                ActionRows = ActionRows.Select(x => x.GetModel()).Where(x => x.Actions.Count > 0).ToList(),
                StreetDetails = StreetDetails.GetModel()
            };
        }

        public ActionRowViewModel AddActionRow()
        {
            var row = new ActionRowViewModel(new ActionInFilterRow(), UndoRedoManager) { Parent = this };
            InsertActionRow(ActionRows.Count, row);
            return row;
        }

        public void InsertActionRow(int index, ActionRowViewModel row)
        {
            ActionRows.Insert(index, row);
            // The undo step removes this same row instance. RemoveActionRow in turn pushes the
            // matching insert.
            UndoRedoManager?.Push<StreetFilterOptionsViewModel>(x => x.RemoveActionRow(row), this);
            ActionRowsChanged(row);
        }

        public void RemoveActionRow(ActionRowViewModel row)
        {
            // A row that is not in the list is ignored: nothing is pushed or raised, so a second
            // removal has no effect.
            int index = ActionRows.IndexOf(row);
            if (index < 0)
                return;
            ActionRows.RemoveAt(index);
            // The index is taken before removal, so undo puts the row back where it was. Removing
            // the second of three rows pushes InsertActionRow(1, row).
            UndoRedoManager?.Push<StreetFilterOptionsViewModel>(x => x.InsertActionRow(index, row), this);
            ActionRowsChanged(row);
        }
    }

    /// <summary>
    /// A row of actions on a street.
    /// </summary>
    public class ActionRowViewModel : ViewModelBase<ActionInFilterRow>, ISelectable
    {
        private bool isSelected;

        public ActionRowViewModel(ActionInFilterRow model, UndoRedoManager undoRedoManager)
        {
            UndoRedoManager = undoRedoManager;
            Model = model;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public ObservableCollection<ActionInFilterViewModel> Actions { get; } = new ObservableCollection<ActionInFilterViewModel>();

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; RaisePropertyChanged(nameof(IsSelected)); }
        }

        /// <summary>
        /// Replaces the actions without pushing undo steps or notifying the parent street.
        /// </summary>
        public override void SetModel(ActionInFilterRow model)
        {
            Actions.Clear();
            foreach (var action in model.Actions)
                Actions.Add(new ActionInFilterViewModel(action) { Parent = this });
        }

        /// <summary>
        /// Keeps every action, even when there are none; the street's GetModel drops empty rows.
        /// </summary>
        public override ActionInFilterRow GetModel(ActionInFilterRow model)
        {
            return new ActionInFilterRow { Actions = Actions.Select(x => x.GetModel()).ToList() };
        }

        public ActionInFilterViewModel AddAction(ActionInFilter action)
        {
            var actionViewModel = new ActionInFilterViewModel(action) { Parent = this };
            InsertAction(Actions.Count, actionViewModel);
            return actionViewModel;
        }

        public void InsertAction(int index, ActionInFilterViewModel action)
        {
            Actions.Insert(index, action);
            // The undo step removes this same action instance.
            UndoRedoManager?.Push<ActionRowViewModel>(x => x.RemoveAction(action), this);
            (Parent as StreetFilterOptionsViewModel)?.OnActionsChanged(action);
        }

        public void RemoveAction(ActionInFilterViewModel action)
        {
            int index = Actions.IndexOf(action);
            if (index < 0)
                return;
            Actions.RemoveAt(index);
            // The index is taken before removal, so undo reinserts the action at its old position.
            UndoRedoManager?.Push<ActionRowViewModel>(x => x.InsertAction(index, action), this);
            (Parent as StreetFilterOptionsViewModel)?.OnActionsChanged(action);
        }
    }

    /// <summary>
    /// The details of a street: the board texture it must show.
    /// </summary>
    public class StreetDetailsViewModel : ViewModelBase<StreetDetails>
    {
        private long boardMask;

        public StreetDetailsViewModel(StreetDetails model) : base(model)
        {
        }

        /// <summary>
        /// Raised only when the mask moves between zero and nonzero.
        /// </summary>
        public event Action IsDefaultChanged = delegate { };

        public long BoardMask
        {
            get => boardMask;
            set
            {
                // IsDefault is read before the write so that a change in it can be detected. Going
                // from 0 to 5 raises IsDefault and IsDefaultChanged; going from 5 to 7 raises only
                // BoardMask.
                bool wasDefault = IsDefault;
                boardMask = value;
                RaisePropertyChanged(nameof(BoardMask));
                if (wasDefault != IsDefault)
                {
                    RaisePropertyChanged(nameof(IsDefault));
                    IsDefaultChanged();
                }
            }
        }

        /// <summary>
        /// True only when no bit of the mask is set.
        /// </summary>
        public bool IsDefault => BoardMask == 0;

        public override void SetModel(StreetDetails model)
        {
            BoardMask = model.BoardMask;
        }

        public override StreetDetails GetModel(StreetDetails model)
        {
            // The argument is ignored; the new details carry only the mask.
            return new StreetDetails { BoardMask = BoardMask };
        }
    }
}
