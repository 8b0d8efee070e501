/*
 * A view model for a dialog that sets how a batch of filters is cloned: by player and villain
 * position and by stack size ranges, or from a custom filter template with renaming rules.
 * SetModel copies a MassCloneDialogResult into bindable properties and wraps positions and ranges
 * in child view models. GetModel writes the values back, unwrapping each child through its own
 * GetModel, so SetModel must have run first or those children are null. Every setter raises a
 * change notification. Validation through IDataErrorInfo applies only when CloneByCustomFilter is
 * set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class MassCloneDialogViewModel : ViewModelBase<MassCloneDialogResult>, IDataErrorInfo
    {
        /// <summary>
        /// Keeps the caller's list reference as given, so the caller and this view model see the
        /// same list.
        /// </summary>
        public List<int> FiltersToClone { get; set; }

        public MassCloneDialogViewModel(List<int> filtersToClone, MassCloneDialogResult initialDialogResult) : base(initialDialogResult)
        {
            FiltersToClone = filtersToClone;

            // The create command gets no can-execute predicate, while the remove command is tied
            // to RemoveCustomFilterPred, which requires a filter to be set.
            CreateCustomFilterCommand = new RelayCommand(CreateFilterAction);
            RemoveCustomFilterCommand = new RelayCommand(RemoveCustomFilterAction, RemoveCustomFilterPred);
        }

        /// <summary>
        /// Builds new child view models each call rather than updating existing ones, so any
        /// earlier PlayerPosition, VillainPosition or range instances are replaced and their edits
        /// dropped.
        /// </summary>
        public override void SetModel(MassCloneDialogResult model)
        {
            CloneByParameters = model.CloneByParameters;

            PlayerPosition = new PositionsDialogViewModel(model.PlayerPosition);
            VillainPosition = new PositionsDialogViewModel(model.VillainPosition);
            EffStackRange = new RangeViewModel(model.EffStackOnFirstActionRange);
            IsEffStacksizeInBB = model.IsEffStacksizeInBB;
            // The model stores one bool per unit choice, so the M flag is derived as its negation
            // to give the view a radio pair. For example, model IsEffStacksizeInBB false gives BB
            // false and M true.
            IsEffStacksizeInM = !model.IsEffStacksizeInBB;
            IsEffStacksizeAmongVpiped = model.IsEffStackAmongVpiped;

            InitialStacksizeRange = new RangeViewModel(model.InitialStacksizeRange);
            IsInitialStacksizeInBB = model.IsInitialStacksizeInBB;
            // Same BB/M derivation as the effective stack flags, here for the initial stack size
            // unit.
            IsInitialStacksizeInM = !model.IsInitialStacksizeInBB;

            ApplyDisplayConditions = model.ApplyDisplayConditions;

            CloneByCustomFilter = model.CloneByCustomFilter;
            CustomFilter = model.CustomFilter;

            Suffix = model.Suffix;
            Prefix = model.Prefix;
            SubstringToReplace = model.SubstringToReplace;
            ReplaceStringValue = model.ReplaceStringValue;
        }

        /// <summary>
        /// Mutates and returns the same instance passed in instead of creating a new result.
        /// </summary>
        public override MassCloneDialogResult GetModel(MassCloneDialogResult model)
        {
            model.CloneByParameters = CloneByParameters;
            model.PlayerPosition = PlayerPosition.GetModel();
            model.VillainPosition = VillainPosition.GetModel();
            model.EffStackOnFirstActionRange = EffStackRange.GetModel();
            // Only the BB flag is written back, and the M flag is not saved. The unit choice
            // survives a round trip only while M stays the opposite of BB.
            model.IsEffStacksizeInBB = IsEffStacksizeInBB;
            model.IsEffStackAmongVpiped = IsEffStacksizeAmongVpiped;

            model.InitialStacksizeRange = InitialStacksizeRange.GetModel();
            model.IsInitialStacksizeInBB = IsInitialStacksizeInBB;

            model.ApplyDisplayConditions = ApplyDisplayConditions;

            model.CloneByCustomFilter = CloneByCustomFilter;
            model.CustomFilter = CustomFilter;

            model.Prefix = Prefix;
            model.Suffix = Suffix;
            model.SubstringToReplace = SubstringToReplace;
            model.ReplaceStringValue = ReplaceStringValue;
            return model;
        }

        /// <summary>
        /// Defaults to true, so parameter cloning is selected until SetModel assigns the model's
        /// value.
        /// </summary>
        private bool cloneByParameters = true;

        public bool CloneByParameters
        {
            get { return cloneByParameters; }
            set
            {
                cloneByParameters = value;
                RaisePropertyChanged(nameof(CloneByParameters));
            }
        }

        private PositionsDialogViewModel playerPosition;

        public PositionsDialogViewModel PlayerPosition
        {
            get { return playerPosition; }
            set
            {
                playerPosition = value;
                RaisePropertyChanged(nameof(PlayerPosition));
            }
        }

        private PositionsDialogViewModel villainPosition;

        public PositionsDialogViewModel VillainPosition
        {
            get { return villainPosition; }
            set
            {
                villainPosition = value;
                RaisePropertyChanged(nameof(VillainPosition));
            }
        }

        private RangeViewModel effStackRange;

        public RangeViewModel EffStackRange
        {
            get { return effStackRange; }
            set
            {
                effStackRange = value;
                RaisePropertyChanged(nameof(EffStackRange));
            }
        }

        private bool isEffStacksizeInBB;

        public bool IsEffStacksizeInBB
        {
            get { return isEffStacksizeInBB; }
            set
            {
                isEffStacksizeInBB = value;
                RaisePropertyChanged(nameof(IsEffStacksizeInBB));
            }
        }

        private bool isEffStacksizeInM;

        /// <summary>
        /// The setters of the BB and M flags do not update each other. Only SetModel keeps the pair
        /// opposite in code.
        /// </summary>
        public bool IsEffStacksizeInM
        {
            get { return isEffStacksizeInM; }
            set
            {
                isEffStacksizeInM = value;
                RaisePropertyChanged(nameof(IsEffStacksizeInM));
            }
        }

        private bool isEffStacksizeAmongVpiped;

        public bool IsEffStacksizeAmongVpiped
        {
            get { return isEffStacksizeAmongVpiped; }
            set
            {
                isEffStacksizeAmongVpiped = value;
                RaisePropertyChanged(nameof(IsEffStacksizeAmongVpiped));
            }
        }

        private RangeViewModel initialStacksizeRange;

        public RangeViewModel InitialStacksizeRange
        {
            get { return initialStacksizeRange; }
            set
            {
                initialStacksizeRange = value;
                RaisePropertyChanged(nameof(InitialStacksizeRange));
            }
        }

        private bool isInitialStacksizeInBB;

        public bool IsInitialStacksizeInBB
        {
            get { return isInitialStacksizeInBB; }
            set
            {
                isInitialStacksizeInBB = value;
                RaisePropertyChanged(nameof(IsInitialStacksizeInBB));
            }
        }

        private bool isInitialStacksizeInM;

        public bool IsInitialStacksizeInM
        {
            get { return isInitialStacksizeInM; }
            set
            {
                isInitialStacksizeInM = value;
                RaisePropertyChanged(nameof(IsInitialStacksizeInM));
            }
        }

        private bool applyDisplayConditions;

        public bool ApplyDisplayConditions
        {
            get { return applyDisplayConditions; }
            set
            {
                applyDisplayConditions = value;
                RaisePropertyChanged(nameof(ApplyDisplayConditions));
            }
        }

        private bool cloneByCustomFilter;

        public bool CloneByCustomFilter
        {
            get { return cloneByCustomFilter; }
            set
            {
                cloneByCustomFilter = value;
                RaisePropertyChanged(nameof(CloneByCustomFilter));
            }
        }

        /// <summary>
        /// Null means no template has been chosen. With CloneByCustomFilter on, validation then
        /// reports SelectFilterTemplate.
        /// </summary>
        private Filter customFilter;

        public Filter CustomFilter
        {
            get { return customFilter; }
            set
            {
                customFilter = value;
                RaisePropertyChanged(nameof(CustomFilter));
            }
        }

        private string suffix;

        public string Suffix
        {
            get { return suffix; }
            set
            {
                suffix = value;
                RaisePropertyChanged(nameof(Suffix));
            }
        }

        private string prefix;

        public string Prefix
        {
            get { return prefix; }
            set { prefix = value; RaisePropertyChanged(nameof(Prefix)); }
        }

        private string substringToReplace;

        public string SubstringToReplace
        {
            get { return substringToReplace; }
            set
            {
                substringToReplace = value;
                RaisePropertyChanged(nameof(SubstringToReplace));
            }
        }

        private string replaceStringValue;

        public string ReplaceStringValue
        {
            get { return replaceStringValue; }
            set
            {
                replaceStringValue = value;
                RaisePropertyChanged(nameof(ReplaceStringValue));
            }
        }

        /// <summary>
        /// Ignores columnName and returns the same message for every bound property, so all
        /// validated fields show the error together. The naming rules are valid when Prefix or
        /// Suffix is non-blank, or when both SubstringToReplace and ReplaceStringValue are
        /// non-blank.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (CloneByCustomFilter)
                {
                    // For example, with Prefix and Suffix empty, SubstringToReplace "a" and
                    // ReplaceStringValue " ", whitespace counts as blank, so WrongNamingRules is
                    // returned.
                    if (String.IsNullOrWhiteSpace(Prefix) && String.IsNullOrWhiteSpace(Suffix))
                    {
                        if (String.IsNullOrWhiteSpace(SubstringToReplace) || String.IsNullOrWhiteSpace(ReplaceStringValue))
                            return Properties.PopupHudEditor.WrongNamingRules;
                    }
                    // Naming is checked first, so a missing template is reported only once the
                    // naming rules pass.
                    if (CustomFilter == null)
                        return Properties.PopupHudEditor.SelectFilterTemplate;
                }
                return null;
            }
        }

        /// <summary>
        /// Applies the same rules in the same order as the indexer. The nested Prefix and Suffix
        /// checks are equivalent to the indexer's combined condition, so both paths must be changed
        /// together.
        /// </summary>
        public string Error
        {
            get
            {
                if (CloneByCustomFilter)
                {
                    if (String.IsNullOrWhiteSpace(Prefix))
                    {
                        if (String.IsNullOrWhiteSpace(Suffix))
                        {
                            if (String.IsNullOrWhiteSpace(SubstringToReplace) || String.IsNullOrWhiteSpace(ReplaceStringValue))
                            {
                                return Properties.PopupHudEditor.WrongNamingRules;
                            }
                        }
                    }
                    if (CustomFilter == null)
                    {
                        return Properties.PopupHudEditor.SelectFilterTemplate;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Opens the filter editor for a new template; see CreateFilterAction.
        /// </summary>
        public ICommand CreateCustomFilterCommand { get; set; }

        private void CreateFilterAction()
        {
            // Opens the editor dialog on a fresh, empty Filter instead of the current
            // CustomFilter, so an existing template is not edited in place. A null result leaves
            // CustomFilter unchanged.
            Filter model = Workflow.Get<IMultiEntityEditorService<Filter>>().ShowEditorDialog(new Filter());
            if (model != null)
                CustomFilter = model;
        }

        public ICommand RemoveCustomFilterCommand { get; set; }

        private void RemoveCustomFilterAction()
        {
            // Clearing the template makes RemoveCustomFilterPred false. If custom cloning is on,
            // validation falls back to SelectFilterTemplate once the naming rules pass.
            CustomFilter = null;
        }
        /// <summary>
        /// The can-execute check for the remove command: true only while a template is assigned.
        /// </summary>
        private bool RemoveCustomFilterPred()
        {
            return CustomFilter != null;
        }
    }
}
