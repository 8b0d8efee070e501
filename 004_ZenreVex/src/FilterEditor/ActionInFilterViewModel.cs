/*
 * Edits one action condition of a filter by unpacking a Model.ActionInFilter into bindable
 * properties and packing them back. SetModel reads the model's type, positions and stat ranges,
 * and its Pars dictionary. In Pars a boolean condition is a key whose presence alone counts, and a
 * numeric range is an optional left key plus an optional right key. GetModel clears Pars and
 * writes back only the enabled flags and the range ends that differ from their defaults. The range
 * view models, the positions view model and the stat-range collection all report changes to
 * UpdateIsDefault, which rebuilds the model to refresh IsDefault, while selection changes are
 * published through EventAggregator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Common;
using static Common.Workflow;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Holds every editable field of one ActionInFilter; most properties raise PropertyChanged when
    /// set, and each BB/M flag pair decides which Pars keys a shared range is read from and saved
    /// to.
    /// </summary>
    public class ActionInFilterViewModel : ViewModelBase<Model.ActionInFilter>, ISelectable
    {
        /// <summary>
        /// True only while SetModel runs. UpdateIsDefault returns early then because range and
        /// positions handlers are attached before later properties are assigned, and GetModel would
        /// otherwise read a half-filled view model.
        /// </summary>
        private bool isLoadingModel;

        /// <summary>
        /// Only passes the model to the base class; the fields themselves are filled by SetModel.
        /// </summary>
        public ActionInFilterViewModel(Model.ActionInFilter model) : base(model)
        {
        }

        public override void SetModel(Model.ActionInFilter model)
        {
            isLoadingModel = true;

            // The FilterActionType setter also derives IsHerosAction from the type; the next line
            // then overwrites it with the stored IsPlayersAction, so the model's own flag wins and
            // these two lines must stay in this order.
            FilterActionType = FilterActionTypesHelper.GetType(model.Type, model.IsPlayersAction);
            IsHerosAction = model.IsPlayersAction;                        
            // A new positions view model is built on every load, and any change it reports
            // re-evaluates IsDefault.
            Positions = new PositionsDialogViewModel(model.Positions);
            Positions.PropertyChanged += Positions_PropertyChanged;
            // Each stored stat range is wrapped in a FilterStatRangeViewModel; only changes to the
            // Items collection, hooked further down, re-evaluate IsDefault.
            StatRanges = new ListViewModel<FilterStatRange, FilterStatRangeViewModel>(model.StatRanges, null,
                x => new FilterStatRangeViewModel(x, true));
            IsStatRangesAppliedToLeftVillains = model.IsStatRangesAppliedToLeftVillains;
            PlayerId = model.PlayerId;
            // Fixed choice of player ids 0 through 5, rebuilt on every load; the property raises
            // no change notification.
            AvailablePlayerIds = new List<int>() { 0, 1, 2, 3, 4, 5 };
            // Boolean conditions are loaded with ContainsKey, so the stored value is ignored;
            // GetModel writes 1 for each enabled one.
            IsFirstNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstNonFoldActionOnStreet);
            IsLastNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastNonFoldActionOnStreet);
            IsFirstRaiseOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstRaiseOnStreet);
            IsInPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsInPositionToEveryone);
            IsOutOfPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionToEveryone);
            // These two properties are stored under the IsInPositionPostflopToAllVpiped and
            // IsOutOfPositionPostflopToAllVpiped keys.
            IsInPositionToPlayersVpiped = model.Pars.ContainsKey(ActionParameters.IsInPositionPostflopToAllVpiped);
            IsOutOfPositionToPlayersVpiped = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionPostflopToAllVpiped);
            IsFirstPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstPlayersActionOnStreet);
            IsLastPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastPlayersActionOnStreet);

            // The bet-size unit is M as soon as either M key exists, otherwise BB, so a model with
            // no bet-size keys loads in BB. Example: Pars holding only AmountInMLeft = 5 gives
            // IsBetSizeInM true and a BetSizeRange from 5 to the default right end.
            IsBetSizeInM = model.Pars.ContainsKey(ActionParameters.AmountInMLeft) || model.Pars.ContainsKey(ActionParameters.AmountInMRight);
            IsBetSizeInBB = !IsBetSizeInM;
            // NotPostedStraddle is read only when PostedStraddle is absent, and IsNotLimp only
            // when IsLimp is absent; otherwise the negative flag keeps its current value.
            PostedStraddle = model.Pars.ContainsKey(ActionParameters.PostedStraddle);
            if (!PostedStraddle)
                NotPostedStraddle = model.Pars.ContainsKey(ActionParameters.NotPostedStraddle);
            IsLimp = model.Pars.ContainsKey(ActionParameters.IsLimp);
            if (!IsLimp)
                IsNotLimp = model.Pars.ContainsKey(ActionParameters.IsNotLimp);
            // One RangeViewModel serves both units; the unit only picks which key pair fills it
            // here and which pair GetModel writes it to.
            if (IsBetSizeInBB)
                BetSizeRange = CreateRangeViewModel(model, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            else BetSizeRange = CreateRangeViewModel(model, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);

            // These ranges use the open-ended default, so an empty model loads each of them at
            // that default and GetModel saves none of them until edited.
            BetSizeToPotRange = CreateRangeViewModel(model, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            BetSizeToInitialPotOnStreetRange = CreateRangeViewModel(model, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            // Bet size to effective stack defaults to 0..1 instead of the open-ended default, and
            // right infinity is switched off for it.
            BetSizeToEffStackRange = CreateRangeViewModel(model, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight, new Range(0, 1));
            BetSizeToEffStackRange.IsRightInfinityPossible = false;
            BetSizeToPrevVillActionRange = CreateRangeViewModel(model, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            // IsHero is stored under IsHeroByNickname, and IsNotHero further down under
            // IsNotHeroByNickname.
            IsHero = model.Pars.ContainsKey(ActionParameters.IsHeroByNickname);
            PotBeforeActionRange = CreateRangeViewModel(model, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);
            StacksizeToInitialPotRange = CreateRangeViewModel(model, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
            // Stack size, effective stack size and effective stack among VPIP players follow the
            // bet-size unit rule: any M key present selects M, else BB, and each BB/M pair is set
            // as opposites.
            IsStacksizeInM = model.Pars.ContainsKey(ActionParameters.StacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.StacksizeInMRight);
            IsStacksizeInBB = !IsStacksizeInM;
            if (IsStacksizeInBB)
                StacksizeRange = CreateRangeViewModel(model, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            else StacksizeRange = CreateRangeViewModel(model, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            IsEffStacksizeInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeInMRight);
            IsEffStacksizeInBB = !IsEffStacksizeInM;
            if (IsEffStacksizeInBB)
                EffStacksizeRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            else EffStacksizeRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            EffStacksizeToPotRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            EffStacksizeToPrevVillActionRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            EffStacksizeToInitialPotRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
            IsEffStacksizeAmongVpipedInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMLeft)
                || model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMRight);
            IsEffStacksizeAmongVpipedInBB = !IsEffStacksizeAmongVpipedInM;
            if (IsEffStacksizeAmongVpipedInBB)
                EffStacksizeAmonthVpipedRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            else EffStacksizeAmonthVpipedRange = CreateRangeViewModel(model, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);

            // OnlyAllin and ExcludeAllIn are loaded independently, so a model holding both keys
            // enables both.
            OnlyAllin = model.Pars.ContainsKey(ActionParameters.OnlyAllin);
            ExcludeAllIn = model.Pars.ContainsKey(ActionParameters.ExcludeAllin);
            IsReg = model.Pars.ContainsKey(ActionParameters.IsReg);
            IsFish = model.Pars.ContainsKey(ActionParameters.IsFish);
            // Loaded from the IsFishOrAtLeast2RegsLeft key and saved back under it.
            IsFishOrAtLeastOneRegLeft = model.Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);
            // Stored under the IsHeroLeftInHand key.
            IsHeroInHand = model.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand);
            IsNotHero = model.Pars.ContainsKey(ActionParameters.IsNotHeroByNickname);
            // Players left in hand default to 2..10 with right infinity disabled;
            // DisableRightInfinity returns the range view model, which lets the call be chained
            // into the assignment.
            PlayersLeftInHand = CreateRangeViewModel(model, ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight, new Range(2, 10)).DisableRightInfinity();
            // Attached only after StatRanges exists; together with the range and positions
            // handlers it routes later edits to UpdateIsDefault.
            StatRanges.Items.CollectionChanged += StatRanges_CollectionChanged;

            // Derived from the stored type on load only; GetModel does not write it back.
            IsCall = model.Type == ActionTypes.Call;

            // Cleared before the single UpdateIsDefault call, so IsDefault is computed once from
            // the fully loaded state.
            isLoadingModel = false;
            UpdateIsDefault();
        }
        

        /// <summary>
        /// Builds a range from an optional left/right key pair, falling back per side to
        /// defaultValue, which itself falls back to Range.ZeroToInfInstance. The default is kept on
        /// the view model so GetModel can drop ends that still equal it. Example: with default
        /// 2..10 and only PlayersLeftInHandLeft = 3 stored, the range loads as 3..10.
        /// </summary>
        private RangeViewModel CreateRangeViewModel(Model.ActionInFilter model, ActionParameters parameterLeft, 
            ActionParameters parameterRight, Range defaultValue = null)
        {
            double modelLeft, modelRight;

            if (defaultValue == null)
                defaultValue = Range.ZeroToInfInstance;

            // A missing key stands for an end left at its default, matching GetModel, which omits
            // default ends.
            if (!model.Pars.TryGetValue(parameterLeft, out modelLeft))
                modelLeft =  defaultValue.Left;

            if (!model.Pars.TryGetValue(parameterRight, out modelRight))
                modelRight = defaultValue.Right;

            RangeViewModel rangeViewModel = 
                new RangeViewModel(new Range(modelLeft, modelRight),defaultValue);
            // Every range created here notifies this view model, so any edit to it re-evaluates
            // IsDefault.
            rangeViewModel.PropertyChanged += rangeView_PropertyChanged;
            return rangeViewModel;
        }

        /// <summary>
        /// Writes the edited state into the given model and returns it. Pars is rebuilt from
        /// scratch: each enabled flag is added with value 1, and each range adds only the ends that
        /// differ from its default. With every flag off and every range at default, Pars stays
        /// empty. UpdateIsDefault builds a model this way and tests it with IsDefault.
        /// </summary>
        public override Model.ActionInFilter GetModel(Model.ActionInFilter model)
        {
            // Resetting previous values
            model.Type = FilterActionTypesHelper.GetActionType(FilterActionType);
            model.IsPlayersAction = IsHerosAction;
            model.Positions = Positions.GetModel();
            model.StatRanges = StatRanges.GetModel();
            model.IsStatRangesAppliedToLeftVillains = IsStatRangesAppliedToLeftVillains;
            model.PlayerId = PlayerId;
            // Clearing first means each key is added once per call, and flags switched off or
            // ranges returned to default leave no stale key behind.
            model.Pars.Clear();
            AddParameterIfEnabled(IsFirstNonFoldActionOnStreet, ActionParameters.IsFirstNonFoldActionOnStreet);
            AddParameterIfEnabled(IsLastNonFoldActionOnStreet, ActionParameters.IsLastNonFoldActionOnStreet);
            AddParameterIfEnabled(IsFirstPlayersActionOnStreet, ActionParameters.IsFirstPlayersActionOnStreet);
            AddParameterIfEnabled(IsLastPlayersActionOnStreet, ActionParameters.IsLastPlayersActionOnStreet);
            AddParameterIfEnabled(IsFirstRaiseOnStreet, ActionParameters.IsFirstRaiseOnStreet);
            AddParameterIfEnabled(IsInPositionToEveryone, ActionParameters.IsInPositionToEveryone);
            AddParameterIfEnabled(IsOutOfPositionToEveryone, ActionParameters.IsOutOfPositionToEveryone);
            AddParameterIfEnabled(IsInPositionToPlayersVpiped, ActionParameters.IsInPositionPostflopToAllVpiped);
            AddParameterIfEnabled(IsOutOfPositionToPlayersVpiped, ActionParameters.IsOutOfPositionPostflopToAllVpiped);
            AddParameterIfEnabled(PostedStraddle, ActionParameters.PostedStraddle);
            AddParameterIfEnabled(NotPostedStraddle, ActionParameters.NotPostedStraddle);
            AddParameterIfEnabled(IsLimp, ActionParameters.IsLimp);
            AddParameterIfEnabled(IsNotLimp, ActionParameters.IsNotLimp);
            // The BB flag picks the key pair for BetSizeRange. Example: with IsBetSizeInBB false
            // and BetSizeRange 10 to the default right end, only AmountInMLeft = 10 is written.
            if (IsBetSizeInBB)
                AddRangeParametrsIfNotDefault(BetSizeRange, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            else AddRangeParametrsIfNotDefault(BetSizeRange, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            AddRangeParametrsIfNotDefault(BetSizeToPotRange, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            AddRangeParametrsIfNotDefault(BetSizeToEffStackRange, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);

            AddRangeParametrsIfNotDefault(BetSizeToInitialPotOnStreetRange, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            AddRangeParametrsIfNotDefault(BetSizeToPrevVillActionRange, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            // Only the BB flag of each unit pair is read when saving; its M counterpart does not
            // affect which keys are written.
            if (IsStacksizeInBB)
                AddRangeParametrsIfNotDefault(StacksizeRange, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            else AddRangeParametrsIfNotDefault(StacksizeRange, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            AddRangeParametrsIfNotDefault(StacksizeToInitialPotRange, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
            if (IsEffStacksizeInBB)
                AddRangeParametrsIfNotDefault(EffStacksizeRange, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            else AddRangeParametrsIfNotDefault(EffStacksizeRange, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            if (IsEffStacksizeAmongVpipedInBB)
                AddRangeParametrsIfNotDefault(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            else AddRangeParametrsIfNotDefault(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
            AddRangeParametrsIfNotDefault(EffStacksizeToPotRange, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            AddRangeParametrsIfNotDefault(EffStacksizeToPrevVillActionRange, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            AddRangeParametrsIfNotDefault(EffStacksizeToInitialPotRange, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);

            // With the 2..10 default, a range of 3..10 writes only PlayersLeftInHandLeft = 3, and
            // 2..10 writes nothing.
            AddRangeParametrsIfNotDefault(PlayersLeftInHand, ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight);
            AddParameterIfEnabled(OnlyAllin, ActionParameters.OnlyAllin);
            AddParameterIfEnabled(ExcludeAllIn, ActionParameters.ExcludeAllin);
            AddParameterIfEnabled(IsFish, ActionParameters.IsFish);
            AddParameterIfEnabled(IsReg, ActionParameters.IsReg);
            AddParameterIfEnabled(IsFishOrAtLeastOneRegLeft, ActionParameters.IsFishOrAtLeast2RegsLeft);
            AddParameterIfEnabled(IsHero, ActionParameters.IsHeroByNickname);
            AddParameterIfEnabled(IsNotHero, ActionParameters.IsNotHeroByNickname);
            AddParameterIfEnabled(IsHeroInHand, ActionParameters.IsHeroLeftInHand);
            return model;
        }

        /// <summary>
        /// Compares each end with the range's DefaultValue using IsAlmostEqual, so values within
        /// rounding of the default count as default and are not saved. Entries go into the Pars of
        /// the base Model property.
        /// </summary>
        void AddRangeParametrsIfNotDefault(RangeViewModel model, ActionParameters parameterLeft, ActionParameters parameterRight)
        {
            if (!model.Left.IsAlmostEqual(model.DefaultValue.Left))
                Model.Pars.Add(parameterLeft, model.Left);

            if (!model.Right.IsAlmostEqual(model.DefaultValue.Right))
                Model.Pars.Add(parameterRight, model.Right);
        }

        /// <summary>
        /// A disabled flag adds nothing; an enabled one stores 1, a value loading never reads
        /// because it only tests for the key.
        /// </summary>
        void AddParameterIfEnabled(bool viewModelValue, ActionParameters parameter)
        {
            if (viewModelValue)
                Model.Pars.Add(parameter, 1d);
        }

        //
        // Properties
        //

        public FilterActionTypes FilterActionType
        {
            get
            {
                return _FilterActionType;
            }
            set
            {
                _FilterActionType = value;
                // Action types ordered before VillainFold count as the player's own action, so
                // changing the type after loading also resets IsHerosAction.
                IsHerosAction = value < FilterActionTypes.VillainFold;
            }
        }
        private FilterActionTypes _FilterActionType;

        /// <summary>
        /// Raises no PropertyChanged when set; GetModel copies it into IsPlayersAction.
        /// </summary>
        public bool IsHerosAction
        {
            get
            {
                return _IsHerosAction;
            }
            set
            {
                _IsHerosAction = value;
            }
        }
        private bool _IsHerosAction;

        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // Events are published only on a real change: true publishes
                // ActionInFilterSelected and false publishes ActionInFilterUnselected, while
                // PropertyChanged is raised even when the value is unchanged.
                bool isSelectionChanged = _IsSelected != value;
                _IsSelected = value;
                RaisePropertyChanged("IsSelected");
                if (isSelectionChanged && value)
                    EventAggregator.GetEvent<ActionInFilterSelected>().Publish(this);
                if (isSelectionChanged && !value)
                    EventAggregator.GetEvent<ActionInFilterUnselected>().Publish(this);
            }
        }
        private bool _IsSelected;

        /// <summary>
        /// Kept up to date by UpdateIsDefault, which replaces any directly set value with the
        /// computed one the next time the computed result differs.
        /// </summary>
        public bool IsDefault
        {
            get
            {
                return _IsDefault;
            }
            set
            {
                _IsDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }
        private bool _IsDefault;

        //Positions
        public PositionsDialogViewModel Positions
        {
            get
            {
                return _Positions;
            }
            set
            {
                _Positions = value;
                RaisePropertyChanged("Positions");
            }
        }
        private PositionsDialogViewModel _Positions;

        //StatRanges
        public bool IsStatRangesAppliedToLeftVillains
        {
            get
            {
                return _IsStatRangesAppliedToLeftVillains;
            }
            set
            {
                _IsStatRangesAppliedToLeftVillains = value;
                RaisePropertyChanged("IsStatRangesAppliedToLeftVillains");
            }
        }
        private bool _IsStatRangesAppliedToLeftVillains;

        /// <summary>
        /// Only the Items collection of the instance built in SetModel is watched; assigning a new
        /// list here is not.
        /// </summary>
        public ListViewModel<FilterStatRange, FilterStatRangeViewModel> StatRanges
        {
            get
            {
                return _StatRanges;
            }
            set
            {
                _StatRanges = value;
                RaisePropertyChanged("StatRanges");
            }
        }
        private ListViewModel<FilterStatRange, FilterStatRangeViewModel> _StatRanges;

        //IsFirstNonFoldActionOnStreet
        public bool IsFirstNonFoldActionOnStreet
        {
            get
            {
                return _IsFirstNonFoldActionOnStreet;
            }
            set
            {
                _IsFirstNonFoldActionOnStreet = value;
                RaisePropertyChanged("IsFirstNonFoldActionOnStreet");
            }
        }
        private bool _IsFirstNonFoldActionOnStreet;

        //IsLastNonFoldActionOnStreet
        public bool IsLastNonFoldActionOnStreet
        {
            get
            {
                return _IsLastNonFoldActionOnStreet;
            }
            set
            {
                _IsLastNonFoldActionOnStreet = value;
                RaisePropertyChanged("IsLastNonFoldActionOnStreet");
            }
        }
        private bool _IsLastNonFoldActionOnStreet;

        //IsFirstPlayersActionOnStreet
        public bool IsFirstPlayersActionOnStreet
        {
            get
            {
                return _IsFirstPlayersActionOnStreet;
            }
            set
            {
                _IsFirstPlayersActionOnStreet = value;
                RaisePropertyChanged("IsFirstPlayersActionOnStreet");
            }
        }
        private bool _IsFirstPlayersActionOnStreet;

        //IsLastPlayersActionOnStreet
        public bool IsLastPlayersActionOnStreet
        {
            get
            {
                return _IsLastPlayersActionOnStreet;
            }
            set
            {
                _IsLastPlayersActionOnStreet = value;
                RaisePropertyChanged("IsLastPlayersActionOnStreet");
            }
        }
        private bool _IsLastPlayersActionOnStreet;

        //IsInPositionToEveryone
        public bool IsInPositionToEveryone
        {
            get
            {
                return _IsInPositionToEveryone;
            }
            set
            {
                _IsInPositionToEveryone = value;
                RaisePropertyChanged("IsInPositionToEveryone");
            }
        }
        private bool _IsInPositionToEveryone;

        //IsOutOfPositionToEveryone
        public bool IsOutOfPositionToEveryone
        {
            get
            {
                return _IsOutOfPositionToEveryone;
            }
            set
            {
                _IsOutOfPositionToEveryone = value;
                RaisePropertyChanged("IsOutOfPositionToEveryone");
            }
        }
        private bool _IsOutOfPositionToEveryone;

        //StacksizeBB
        public bool IsStacksizeInBB
        {
            get
            {
                return _IsStacksizeInBB;
            }
            set
            {
                _IsStacksizeInBB = value;
                RaisePropertyChanged("IsStacksizeInBB");
            }
        }
        private bool _IsStacksizeInBB;

        //IsStacksizeInM
        public bool IsStacksizeInM
        {
            get
            {
                return _IsStacksizeInM;
            }
            set
            {
                _IsStacksizeInM = value;
                RaisePropertyChanged("IsStacksizeInM");
            }
        }
        private bool _IsStacksizeInM;

        /// <summary>
        /// Holds the stack-size limits in whichever unit the flags pick; switching the unit leaves
        /// the numbers unchanged.
        /// </summary>
        public RangeViewModel StacksizeRange
        {
            get
            {
                return _StacksizeRange;
            }
            set
            {
                _StacksizeRange = value;
                RaisePropertyChanged("StacksizeRange");
            }
        }
        private RangeViewModel _StacksizeRange;

        public RangeViewModel StacksizeToInitialPotRange
        {
            get
            {
                return _StacksizeToInitialPotRange;
            }
            set
            {
                _StacksizeToInitialPotRange = value;
                RaisePropertyChanged("StacksizeToInitialPotRange");
            }
        }
        private RangeViewModel _StacksizeToInitialPotRange;

        //IsEffStacksizeInBB
        public bool IsEffStacksizeInBB
        {
            get
            {
                return _IsEffStacksizeInBB;
            }
            set
            {
                _IsEffStacksizeInBB = value;
                RaisePropertyChanged("IsEffStackOnFirstActionInBB");
            }
        }
        private bool _IsEffStacksizeInBB;

        //IsEffStacksizeInM
        public bool IsEffStacksizeInM
        {
            get
            {
                return _IsEffStacksizeInM;
            }
            set
            {
                _IsEffStacksizeInM = value;
                RaisePropertyChanged("IsInitialEffStacksizeInM");
            }
        }
        private bool _IsEffStacksizeInM;

        public RangeViewModel EffStacksizeRange
        {
            get
            {
                return _EffStacksizeRange;
            }
            set
            {
                _EffStacksizeRange = value;
                RaisePropertyChanged("EffStacksizeRange");
            }
        }
        private RangeViewModel _EffStacksizeRange;

        //IsEffStacksizeAmongVpipedInBB
        public bool IsEffStacksizeAmongVpipedInBB
        {
            get
            {
                return _IsEffStacksizeAmongVpipedInBB;
            }
            set
            {
                _IsEffStacksizeAmongVpipedInBB = value;
                RaisePropertyChanged("IsEffStackOnFirstActionAmongVpipedInBB");
            }
        }
        private bool _IsEffStacksizeAmongVpipedInBB;

        //IsEffStacksizeAmongVpipedInM
        public bool IsEffStacksizeAmongVpipedInM
        {
            get
            {
                return _IsEffStacksizeAmongVpipedInM;
            }
            set
            {
                _IsEffStacksizeAmongVpipedInM = value;
                RaisePropertyChanged("IsEffStackOnFirstActionAmongVpipedInM");
            }
        }
        private bool _IsEffStacksizeAmongVpipedInM;

        public RangeViewModel EffStacksizeAmonthVpipedRange
        {
            get
            {
                return _EffStacksizeAmonthVpipedRange;
            }
            set
            {
                _EffStacksizeAmonthVpipedRange = value;
                RaisePropertyChanged("EffStacksizeAmonthVpipedRange");
            }
        }
        private RangeViewModel _EffStacksizeAmonthVpipedRange;


        public RangeViewModel EffStacksizeToPotRange
        {
            get
            {
                return _EffStacksizeToPotRange;
            }
            set
            {
                _EffStacksizeToPotRange = value;
                RaisePropertyChanged("EffStacksizeToPotRange");
            }
        }
        private RangeViewModel _EffStacksizeToPotRange;

        public RangeViewModel EffStacksizeToPrevVillActionRange
        {
            get
            {
                return _EffStacksizeToPrevVillActionRange;
            }
            set
            {
                _EffStacksizeToPrevVillActionRange = value;
                RaisePropertyChanged("EffStacksizeToPrevVillActionRange");
            }
        }
        private RangeViewModel _EffStacksizeToPrevVillActionRange;

        public RangeViewModel EffStacksizeToInitialPotRange
        {
            get
            {
                return _EffStacksizeToInitialPotRange;
            }
            set
            {
                _EffStacksizeToInitialPotRange = value;
                RaisePropertyChanged("EffStacksizeToInitialPotRange");
            }
        }
        private RangeViewModel _EffStacksizeToInitialPotRange;

        //IsBetSizeInBB
        public bool IsBetSizeInBB
        {
            get
            {
                return _IsBetSizeInBB;
            }
            set
            {
                _IsBetSizeInBB = value;
                RaisePropertyChanged("IsBetSizeInBB");
            }
        }
        private bool _IsBetSizeInBB;

        //IsBetSizeInM
        public bool IsBetSizeInM
        {
            get
            {
                return _IsBetSizeInM;
            }
            set
            {
                _IsBetSizeInM = value;
                RaisePropertyChanged("IsBetSizeInM");
            }
        }
        private bool _IsBetSizeInM;

        public RangeViewModel BetSizeRange
        {
            get
            {
                return _BetSizeRange;
            }
            set
            {
                _BetSizeRange = value;
                RaisePropertyChanged("BetSizeRange");
            }
        }
        private RangeViewModel _BetSizeRange;

        public RangeViewModel BetSizeToPotRange
        {
            get
            {
                return _BetSizeToPotRange;
            }
            set
            {
                _BetSizeToPotRange = value;
                RaisePropertyChanged("BetSizeToPotRange");
            }
        }
        private RangeViewModel _BetSizeToPotRange;

        public RangeViewModel BetSizeToInitialPotOnStreetRange
        {
            get
            {
                return _BetSizeToInitialPotOnStreetRange;
            }
            set
            {
                _BetSizeToInitialPotOnStreetRange = value;
                RaisePropertyChanged("BetSizeToInitialPotOnStreetRange");
            }
        }
        private RangeViewModel _BetSizeToInitialPotOnStreetRange;

        public RangeViewModel BetSizeToPrevVillActionRange
        {
            get
            {
                return _BetSizeToPrevVillActionRange;
            }
            set
            {
                _BetSizeToPrevVillActionRange = value;
                RaisePropertyChanged("BetSizeToPrevVillActionRange");
            }
        }
        private RangeViewModel _BetSizeToPrevVillActionRange;

        /// <summary>
        /// Its default is 0..1, so an end is saved only when it moves away from 0 on the left or 1
        /// on the right.
        /// </summary>
        public RangeViewModel BetSizeToEffStackRange
        {
            get
            {
                return _BetSizeToEffStackRange;
            }
            set
            {
                _BetSizeToEffStackRange = value;
                RaisePropertyChanged("BetSizeToEffStackRange");
            }
        }
        private RangeViewModel _BetSizeToEffStackRange;

        public bool ExcludeAllIn
        {
            get
            {
                return _ExcludeAllIn;
            }
            set
            {
                _ExcludeAllIn = value;
                RaisePropertyChanged("ExcludeAllIn");
            }
        }
        private bool _ExcludeAllIn;

        public bool OnlyAllin
        {
            get
            {
                return _OnlyAllin;
            }
            set
            {
                _OnlyAllin = value;
                RaisePropertyChanged("OnlyAllin");
            }
        }
        private bool _OnlyAllin;

        public bool IsHero
        {
            get
            {
                return _IsHero;
            }
            set
            {
                _IsHero = value;
                RaisePropertyChanged("IsHero");
            }
        }
        private bool _IsHero;

        public bool IsNotHero
        {
            get
            {
                return _IsNotHero;
            }
            set
            {
                _IsNotHero = value;
                RaisePropertyChanged("IsNotHero");
            }
        }
        private bool _IsNotHero;

        public bool IsHeroInHand
        {
            get
            {
                return _IsHeroInHand;
            }
            set
            {
                _IsHeroInHand = value;
                RaisePropertyChanged("IsHeroInHand");
            }
        }
        private bool _IsHeroInHand;

        public bool IsReg
        {
            get
            {
                return _IsReg;
            }
            set
            {
                _IsReg = value;
                RaisePropertyChanged("IsReg");
            }
        }
        private bool _IsReg;

        public bool IsFish
        {
            get
            {
                return _IsFish;
            }
            set
            {
                _IsFish = value;
                RaisePropertyChanged("IsFish");
            }
        }
        private bool _IsFish;

        public bool IsFishOrAtLeastOneRegLeft
        {
            get
            {
                return _IsFishOrAtLeastOneRegLeft;
            }
            set
            {
                _IsFishOrAtLeastOneRegLeft = value;
                RaisePropertyChanged("IsFishOrAtLeastOneRegLeft");
            }
        }
        private bool _IsFishOrAtLeastOneRegLeft;

        public RangeViewModel PotBeforeActionRange
        {
            get
            {
                return _PotBeforeActionRange;
            }
            set
            {
                _PotBeforeActionRange = value;
                RaisePropertyChanged("PotBeforeActionRange");
            }
        }
        private RangeViewModel _PotBeforeActionRange;

        /// <summary>
        /// Copied unchanged between view model and model; SetModel offers 0 through 5 in
        /// AvailablePlayerIds.
        /// </summary>
        public int PlayerId
        {
            get
            {
                return _PlayerId;
            }
            set
            {
                _PlayerId = value;
                RaisePropertyChanged("PlayerId");
            }
        }
        private int _PlayerId;

        public bool IsFirstRaiseOnStreet
        {
            get
            {
                return _IsFirstRaiseOnStreet;
            }
            set
            {
                _IsFirstRaiseOnStreet = value;
                RaisePropertyChanged("IsFirstRaiseOnStreet");
            }
        }
        private bool _IsFirstRaiseOnStreet;

        public bool IsInPositionToPlayersVpiped
        {
            get
            {
                return _IsInPositionToPlayersVpiped;
            }
            set
            {
                _IsInPositionToPlayersVpiped = value;
                RaisePropertyChanged("IsInPositionToPlayersVpiped");
            }
        }
        private bool _IsInPositionToPlayersVpiped;

        public bool IsOutOfPositionToPlayersVpiped
        {
            get
            {
                return _IsOutOfPositionToPlayersVpiped;
            }
            set
            {
                _IsOutOfPositionToPlayersVpiped = value;
                RaisePropertyChanged("IsOutOfPositionToPlayersVpiped");
            }
        }
        private bool _IsOutOfPositionToPlayersVpiped;

        public List<int> AvailablePlayerIds
        {
            get
            {
                return _AvailablePlayerIds;
            }
            set
            {
                _AvailablePlayerIds = value;
            }
        }
        private List<int> _AvailablePlayerIds;

        public RangeViewModel PlayersLeftInHand
        {
            get
            {
                return _PlayersLeftInHand;
            }
            set
            {
                _PlayersLeftInHand = value;
                RaisePropertyChanged("PlayersLeftInHand");
            }
        }
        private RangeViewModel _PlayersLeftInHand;

        /// <summary>
        /// GetModel saves the two straddle flags independently; only loading gives PostedStraddle
        /// precedence over NotPostedStraddle.
        /// </summary>
        public bool PostedStraddle
        {
            get
            {
                return _PostedStraddle;
            }
            set
            {
                _PostedStraddle = value;
                RaisePropertyChanged("PostedStraddle");
            }
        }
        private bool _PostedStraddle;

        public bool NotPostedStraddle
        {
            get
            {
                return _NotPostedStraddle;
            }
            set
            {
                _NotPostedStraddle = value;
                RaisePropertyChanged("NotPostedStraddle");
            }
        }
        private bool _NotPostedStraddle;

        public bool IsLimp
        {
            get
            {
                return _IsLimp;
            }
            set
            {
                _IsLimp = value;
                RaisePropertyChanged("IsLimp");
            }
        }
        private bool _IsLimp;

        public bool IsNotLimp
        {
            get
            {
                return _IsNotLimp;
            }
            set
            {
                _IsNotLimp = value;
                RaisePropertyChanged("IsNotLimp");
            }
        }
        private bool _IsNotLimp;

        /// <summary>
        /// Recomputed only in SetModel; changing FilterActionType afterwards leaves it as it was.
        /// </summary>
        public bool IsCall
        {
            get
            {
                return _IsCall;
            }
            set
            {
                _IsCall = value;
                RaisePropertyChanged("IsCall");
            }
        }
        private bool _IsCall;
        //
        // Methods
        //
        public void UpdateIsDefault()
        {
            if (isLoadingModel)
                return;

            bool newIsDefaultValue = GetModel().IsDefault();
            if (newIsDefaultValue != IsDefault)
                IsDefault = newIsDefaultValue;
        }

        /// <summary>
        /// These handlers ignore sender and arguments and just re-evaluate IsDefault, so any range
        /// edit or positions change reaches it.
        /// </summary>
        private void rangeView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        private void Positions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Fires when items are added to, removed from or replaced in Items, not when a field
        /// inside an existing FilterStatRangeViewModel changes.
        /// </summary>
        private void StatRanges_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateIsDefault();
        }
    }
}
