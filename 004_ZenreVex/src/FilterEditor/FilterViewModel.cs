/*
 * Editor state for one filter. It works on a proto-clone of the stored filter: SetModel builds a
 * view model for each tab and subscribes to their Selected events, so SelectedTab follows the tab
 * the user opened. Undo and redo go only to the selected tab's own UndoRedoManager. GetModel has
 * each tab write its part back into one Filter, and SaveExecute persists that result unless
 * editing is blocked. A rename is the exception: it is written to the stored filter at once, found
 * by Id.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Data;
using System.Linq;

namespace ZenreVex.FilterEditor
{
    public class FilterViewModel : ViewModelBase<Filter>
    {
        public UndoRedoManager UndoRedoManager;

        // The editor works on a copy, so a cancelled edit leaves the stored filter as it was.
        public FilterViewModel(Filter model) : base(model.CloneByProto())
        {
            initializeCommands();
        }

        public override void SetModel(Filter model)
        {
            Name = model.Name;

            // Each tab gets its own UndoRedoManager, so undoing in one tab never reverts edits
            // made in another. PreflopTab is given no manager.
            ActionTab = new FilterActionTabViewModel(model,  new UndoRedoManager(), true, this);
            HandStrengthTab = new HandStrengthTabViewModel(model,  new UndoRedoManager(), true, this);

            PreflopTab = new PreflopTabViewModel(model, true);
            BetSizing = new BetSizingTabViewModel(model, new UndoRedoManager());
            Groups = new FilterGroupsTabViewModel(model, new UndoRedoManager());

            // The handlers are attached before ActionTab is selected, so the selection below can
            // be recorded as SelectedTab.
            ActionTab.Selected += FilterViewModel_Selected;
            HandStrengthTab.Selected += FilterViewModel_Selected;
            PreflopTab.Selected += FilterViewModel_Selected;
            BetSizing.Selected += FilterViewModel_Selected;
            Groups.Selected += FilterViewModel_Selected;

            ActionTab.IsSelected = true;

            // Editing is blocked only for a locked filter that is also hidden in the editor or
            // whose pack is not purchased. A locked filter that is visible and purchased stays
            // editable.
            BuildSecondDiagram = model.BuildSecondDiagram;

            // Name is assigned above, before this flag is computed, so the first name is not
            // stopped by the block.
            IsEditingBlocked = model.IsLocked && (model.IsHiddenInEditor || !LicenseProvider.IsPackPurchased(model.PackId));
        }

        public override Filter GetModel(Filter model)
        {
            // Surrounding whitespace is trimmed, and a null name stays null.
            model.Name = Name?.Trim();
            // Every tab writes into the same model instance, in this order.
            ActionTab.GetModel(model);
            HandStrengthTab.GetModel(model);
            PreflopTab.GetModel(model);
            BetSizing.GetModel(model);
            Groups.GetModel(model);

            model.BuildSecondDiagram = BuildSecondDiagram;

            return model;
        }

        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                // A blank or unchanged name is ignored, so a filter can never be renamed to empty;
                // so is any name while editing is blocked.
                if (string.IsNullOrWhiteSpace(value) || name == value || IsEditingBlocked)
                    return;
                // A null name means this is the first assignment, coming from SetModel, so nothing
                // is written to the repository then.
                if (name != null)
                {
                    // A later rename is saved to the stored filter straight away, independent of
                    // SaveCommand.
                    var filter = Workflow.Get<Repository<Filter>>().GetById(Model.Id);
                    // If no stored filter has this Id, only the name in the view model changes.
                    if (filter != null)
                    {
                        filter.Name = value;
                        filter.SaveEntity();
                    }
                }
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        private bool isNameInEditMode;
        public bool IsNameInEditMode
        {
            get { return isNameInEditMode; }
            set
            {
                isNameInEditMode = value;
                RaisePropertyChanged("IsNameInEditMode");
            }
        }

        private FilterActionTabViewModel actionTab;
        public FilterActionTabViewModel ActionTab
        {
            get { return actionTab; }
            set
            {
                actionTab = value;
                RaisePropertyChanged("ActionTab");
            }
        }

        private HandStrengthTabViewModel handStrengthTab;
        public HandStrengthTabViewModel HandStrengthTab
        {
            get { return handStrengthTab; }
            set
            {
                handStrengthTab = value;
                RaisePropertyChanged("HandStrengthTab");
            }
        }

        private PreflopTabViewModel preflopTab;
        public PreflopTabViewModel PreflopTab
        {
            get { return preflopTab; }
            set
            {
                preflopTab = value;
                RaisePropertyChanged("PreflopTab");
            }
        }

        private BetSizingTabViewModel betSizing;
        public BetSizingTabViewModel BetSizing
        {
            get { return betSizing; }
            set
            {
                betSizing = value;
                RaisePropertyChanged("BetSizing");
            }
        }

        private FilterGroupsTabViewModel groups;
        public FilterGroupsTabViewModel Groups
        {
            get { return groups; }
            set
            {
                groups = value;
                RaisePropertyChanged("Groups");
            }
        }

        private bool isActionDetailsCollapsed;
        public bool IsActionDetailsCollapsed
        {
            get { return isActionDetailsCollapsed; }
            set
            {
                isActionDetailsCollapsed = value;
                RaisePropertyChanged("IsActionDetailsCollapsed");
            }
        }

        private object selectedTab;
        public object SelectedTab
        {
            get { return selectedTab; }
            set
            {
                selectedTab = value;
                RaisePropertyChanged("SelectedTab");
            }
        }

        private bool buildSecondDiagram;
        public bool BuildSecondDiagram
        {
            get { return buildSecondDiagram; }
            set
            {
                buildSecondDiagram = value;
                RaisePropertyChanged("BuildSecondDiagram");
            }
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        private bool isEditingBlocked;
        public bool IsEditingBlocked
        {
            get => isEditingBlocked;
            set
            {
                isEditingBlocked = value;
                RaisePropertyChanged("IsEditingBlocked");
            }
        }

        /// <summary>
        /// Shared handler for every tab's Selected event.
        /// </summary>
        private void FilterViewModel_Selected(object tabedValue)
        {
            SelectedTab = tabedValue;
        }

        public void UndoExecute()
        {
            // Nothing happens if the selected tab has no undo scope or has nothing to undo.
            if (SelectedTab is IUndoRedoScope)
                if (SelectedTab.Cast<IUndoRedoScope>().UndoRedoManager.HasUndoOperations)
                {
                    SelectedTab.Cast<IUndoRedoScope>().UndoRedoManager.Undo();
                }
        }

        public void RedoExecute()
        {
            // Mirrors UndoExecute, but uses the redo stack.
            if (SelectedTab is IUndoRedoScope)
                if (SelectedTab.Cast<IUndoRedoScope>().UndoRedoManager.HasRedoOperations)
                {
                    SelectedTab.Cast<IUndoRedoScope>().UndoRedoManager.Redo();
                }
        }

        private void initializeCommands()
        {
            // Only SaveCommand is built here.
            this.SaveCommand = new RelayCommand(SaveExecute);
        }

        public System.Windows.Input.ICommand SaveCommand { get; set; }
        public System.Windows.Input.ICommand CloneCommand { get; set; }
        public System.Windows.Input.ICommand RenameCommand
        {
            get
            {
                // A new RelayCommand is created on each read. It only switches the name into edit
                // mode.
                return new RelayCommand(() =>
                {
                    IsNameInEditMode = true;
                });
            }
        }

        /// <summary>
        /// Writes the state of all tabs into the model, then persists it; a filter whose editing
        /// is blocked is left as it is.
        /// </summary>
        public void SaveExecute()
        {
            if (IsEditingBlocked)
                return;
            // The parameterless GetModel from the base class gathers all tabs' state before the
            // save.
            var filterModel = GetModel();
            filterModel.SaveEntity();
        }
    }
}
