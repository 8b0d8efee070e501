/*
 * Backs an editor for one DisplayOptions object. SetModel copies every option into bindable
 * properties and freshly built child view models, and GetModel writes the edited state back into a
 * passed model and returns it. Each stack-size option is held in the model as a pair of ranges,
 * one in M and one in big blinds, and GetModel leaves at most one of each pair bounded; the editor
 * shows a single range plus unit flags and converts between the two shapes in both directions.
 * Change notifications from the child view models and filter collections are funnelled into the
 * Changed event, while ModelUpdated fires once SetModel has finished. Derived flags, such as the
 * "doesn't matter" and all-streets flags, are recomputed inside the setters of the flags they
 * depend on.
 */
using ZenreVex.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common.RoomsDialog;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
	public class DisplayOptionsViewModel : ViewModelBase<DisplayOptions>
	{
		/// <summary>
		/// True only while SetModel is running; both of its exit paths reset it to false before
		/// raising ModelUpdated.
		/// </summary>
		public bool IsSettingModel;

		public DisplayOptionsViewModel()
		{
		}

		public DisplayOptionsViewModel(DisplayOptions model) : base(model)
		{
		}

		/// <summary>
		/// Lazily filled cache behind AllRoomsList; being static, one list is shared by every
		/// instance of this view model.
		/// </summary>
		public static List<Rooms> _allRoomsList;

		private RangeViewModel _playersInHandRange;
		private RangeViewModel _bigBlindRange;
		private RangeViewModel _anteRange;

		private RangeViewModel _stacksizeRange;
		/// <summary>
		/// Unit flags for StacksizeRange. SetModel sets one of them to true according to which
		/// model range is bounded. GetModel consults only the BB flag and treats every other state
		/// as M.
		/// </summary>
		private bool _isStacksizeInM;
		private bool _isStacksizeInBB;

		private RangeViewModel _effStacksizeRange;
		private bool _isInitialEffStacksizeInM;
		private bool _isInitialEffStacksizeInBB;

		private RangeViewModel _herosStacksizeRange;
		private bool _isHerosStacksizeInBB;
		private bool _isHerosStacksizeInM;

		/// <summary>
		/// Two more separately unit-switched ranges; each InBB/InM flag pair below is loaded and
		/// consulted the same way as the stack-size flags above.
		/// </summary>
		private RangeViewModel _effStackVsHeroRange;
		private RangeViewModel _effStackAmongNextPlayersRange;
		private bool _isEffStackAmongNextPlayersInBB;
		private bool _isEffStackAmongNextPlayersInM;
		private bool _isEffStackVsHeroInBB;
		private bool _isEffStackVsHeroInM;

		private RangeViewModel _handsRange;
		private bool _considerStacksizeInTheEndOfLastHand;

		private PositionsDialogViewModel _playersPositions;
		private PositionsDialogViewModel _herosPositions;
		private ListViewModel<Filter, MultiEntityViewModel<Filter>> _includingFilters;
		private ListViewModel<Filter, MultiEntityViewModel<Filter>> _excludingFilters;
		private bool _isIncludingFiltersOr;
		private bool _isExcludingFiltersOr;

		/// <summary>
		/// Together with the derived "doesn't matter" flag, these give three postflop position
		/// choices relative to hero; the third is recomputed whenever either of the first two is
		/// set.
		/// </summary>
		private bool _isInPositionToHeroOnPostflop;
		private bool _isOutOfPositionToHeroOnPostflop;
		private bool _isPositionPostlopDoesntMatter;

		private bool _isActsOnPreflopBeforeHero;
		private bool _isActsOnPreflopAfterHero;
		private bool _isActsOnPreflopDoesntMatter;

		private bool _isReg;
		private bool _isFish;
		private bool _isZoom;
		private bool _isNotPacific;
		private RangeViewModel _chipsumRange;

		private bool _showOnPreflop;
		private bool _showOnFlop;
		private bool _showOnTurn;
		private bool _showOnRiver;

		private RangeViewModel _playersLeftInHandRange;
		private bool _hideIfPlayerFolded;

		private RangeViewModel _effStackOnFirstActionRange;
		/// <summary>
		/// Unlike the other stack ranges, this unit is stored in the model as one boolean; SetModel
		/// sets the M flag to its negation, so exactly one of the two is true after a load.
		/// </summary>
		private bool _isEffStackOnFirstActionInBB;
		private bool _isEffStackOnFirstActionInM;

		private RangeViewModel _effStackOnFirstActionAmongVpipedRange;
		private bool _isEffStackOnFirstActionAmongVpipedInBB;
		private bool _isEffStackOnFirstActionAmongVpipedInM;

		private bool _isPlayerDidOpenRaise;
		private bool _isPlayerDid3bet;
		private bool _isPlayerDidCall3bet;
		private bool _isPlayerDidCallOpenRaise;
		private bool _isHuOnFlop;
		/// <summary>
		/// Derived: true exactly when all four ShowOn flags are true, kept in step by
		/// UpdateIsAllStreetsSelected.
		/// </summary>
		private bool _isAllStreetsSelected;
		private bool _isIgnored;
		private RangeViewModel _opportunitiesRange;
		private SelectableMultiEntityViewModel<Filter> _opportunitiesFilterDialog;
		private RoomsDialogViewModel _roomsDialog;
		private bool _playerPostedStraddle;
		private bool _heroPostedStraddle;
		private bool _handHasStraddle;
		private bool _playerNotPostedStraddle;
		private bool _heroNotPostedStraddle;
		private bool _handHasNotStraddle;

		/// <summary>
		/// Mapped to the model's nullable PokerGame; with neither flag set, GetModel writes null.
		/// </summary>
		private bool _isOmaha;
		private bool _isHoldem;

		/// <summary>
		/// Builds the list from RoomsHelper.AllRooms on first access and returns the same cached
		/// list on every later access.
		/// </summary>
		public static List<Rooms> AllRoomsList => _allRoomsList ?? (_allRoomsList = RoomsHelper.AllRooms.ToList());

		/// <summary>
		/// Loads a model into the editor and replaces every child view model with a new one built
		/// from it. Fields are filled first, listeners are attached next, and ModelUpdated is
		/// raised last, so observers of ModelUpdated see a complete state.
		/// </summary>
		public override void SetModel(DisplayOptions model)
		{
			IsSettingModel = true;

			PlayersInHandRange = new RangeViewModel(model.InitialPlayersRange, DisplayOptions.Default.InitialPlayersRange) { IsRightInfinityPossible = false };
			BigBlindRange = new RangeViewModel(model.BBRange, Range.ZeroToInfInstance);
			AnteRange = new RangeViewModel(model.Ante, Range.ZeroToInfInstance);

			// A bounded M range wins. The editor falls back to the BB range and unit only when the
			// M range is the unbounded ZeroToInf. For example, M 0..inf with BB 20..40 loads as
			// 20..40 in BB, while M 5..10 loads as 5..10 in M whatever the BB range holds.
			if (model.InitialStacksizeInMRange.Equals(Range.ZeroToInf))
			{
				StacksizeRange = new RangeViewModel(model.InitialStacksizeInBBRange, Range.ZeroToInfInstance);
				IsStacksizeInBB = true;
			}
			else
			{
				StacksizeRange = new RangeViewModel(model.InitialStacksizeInMRange, Range.ZeroToInfInstance);
				IsStacksizeInM = true;
			}

			// Same rule as above with the test inverted: M is used when it is bounded, otherwise
			// BB.
			if (!model.EffInitialStacksizeInMRange.Equals(Range.ZeroToInf))
			{
				EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInMRange, Range.ZeroToInfInstance);
				IsInitialEffStacksizeInM = true;
			}
			else
			{
				EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInBBRange, Range.ZeroToInfInstance);
				IsInitialEffStacksizeInBB = true;
			}

			if (!model.EffInitialStackVsHeroInM.Equals(Range.ZeroToInf))
			{
				EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInM, Range.ZeroToInfInstance);
				IsEffStackVsHeroInM = true;
			}
			else
			{
				EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInBB, Range.ZeroToInfInstance);
				IsEffStackVsHeroInBB = true;
			}

			if (!model.HerosInitialStacksizeInMRange.Equals(Range.ZeroToInf))
			{
				HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInMRange, Range.ZeroToInfInstance);
				IsHerosStacksizeInM = true;
			}
			else
			{
				HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInBBRange, Range.ZeroToInfInstance);
				IsHerosStacksizeInBB = true;
			}

			if (!model.EffInitialStackAmongNextPlayersInM.Equals(Range.ZeroToInf))
			{
				EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInM, Range.ZeroToInfInstance);
				IsEffStackAmongNextPlayersInM = true;
			}
			else
			{
				EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInBB, Range.ZeroToInfInstance);
				IsEffStackAmongNextPlayersInBB = true;
			}

			// This range has no M/BB pair in the model; its unit comes from the separate boolean
			// read on the next line.
			EffStackOnFirstActionRange = new RangeViewModel(model.EffStackOnFirstActionRange, Range.ZeroToInf);
			IsEffStackOnFirstActionInBB = model.IsEffStackOnFirstActionInBB;
			IsEffStackOnFirstActionInM = !IsEffStackOnFirstActionInBB;

			EffStackOnFirstActionAmongVpipedRange = new RangeViewModel(model.EffStackOnFirstActionAmongVpipedRange, Range.ZeroToInf);
			IsEffStackOnFirstActionAmongVpipedInBB = model.IsEffStackOnFirstActionAmongVpipedInBB;
			IsEffStackOnFirstActionAmongVpipedInM = !IsEffStackOnFirstActionAmongVpipedInBB;

			HandsRange = new RangeViewModel(model.HandsRange, Range.ZeroToInfInstance);

			IsZoom = model.IsZoom;
			IsNotPacific = model.IsNotPacific;
			ChipsumRange = new RangeViewModel(model.Chipsum, Range.ZeroToInfInstance);
			PlayersPositions = new PositionsDialogViewModel(model.Position);
			HerosPositions = new PositionsDialogViewModel(model.HerosPosition);
			IsReg = model.IsReg;
			IsFish = model.IsFish;
			ShowOnPreflop = model.ShowOnPreflop;
			ShowOnFlop = model.ShowOnFlop;
			ShowOnTurn = model.ShowOnTurn;
			ShowOnRiver = model.ShowOnRiver;
			IsActsOnPreflopAfterHero = model.IsInPositionToHeroPreflop;
			IsActsOnPreflopBeforeHero = model.IsOutOfPositionToHeroPreflop;
			IsInPositionToHeroOnPostflop = model.IsInPositionToHero;
			IsOutOfPositionToHeroOnPostflop = model.IsOutOfPositionToHero;

			PlayersLeftInHandRange = new RangeViewModel(model.PlayersLeftRange, DisplayOptions.Default.PlayersLeftRange)
			{
				IsRightInfinityPossible = false
			};

			// Clamps the loaded range into 2..10 players, so a stored 1..12 shows as 2..10. These
			// writes reach the new view model before its listener is attached further down, so
			// they raise no Changed.
			if (PlayersLeftInHandRange.Left < 2)
			{
				PlayersLeftInHandRange.Left = 2;
			}

			if (PlayersLeftInHandRange.Right > 10)
			{
				PlayersLeftInHandRange.Right = 10;
			}

			HideIfPlayerFolded = model.HideWhenPlayerFolded;

			// The lists are built from the model's filter entities; GetModel turns them back into
			// lists of Ids.
			IncludingFilters = new FiltersListViewModel(model.FiltersToHit.GetEntities().ToList());
			ExcludingFilters = new FiltersListViewModel(model.ExcludingFilters.GetEntities().ToList());
			IsExcludingFiltersOr = model.IsExcludingFiltersOR;
			IsIncludingFiltersOr = model.IsIncludingFiltersOR;

			IsPlayerDid3bet = model.IsPlayerDid3bet;
			IsPlayerDidCall3bet = model.IsPlayerDidCall3bet;
			IsPlayerDidCallOpenRaise = model.IsPlayerDidCallOpenRaise;
			IsPlayerDidOpenRaise = model.IsPlayerDidOpenRaise;
			IsHuOnFlop = model.IsHuOnFlop;

			// Listeners on the child view models are attached only after their fields are filled.
			// Filling the fields above therefore never raises Changed.
			PlayersInHandRange.PropertyChanged += HandlePropertyChanged;
			BigBlindRange.PropertyChanged += HandlePropertyChanged;
			AnteRange.PropertyChanged += HandlePropertyChanged;
			ChipsumRange.PropertyChanged += HandlePropertyChanged;
			PlayersPositions.PropertyChanged += HandlePropertyChanged;
			HerosPositions.PropertyChanged += HandlePropertyChanged;
			HandsRange.PropertyChanged += HandlePropertyChanged;
			PlayersLeftInHandRange.PropertyChanged += HandlePropertyChanged;
			StacksizeRange.PropertyChanged += HandlePropertyChanged;
			HerosStacksizeRange.PropertyChanged += HandlePropertyChanged;
			EffStackVsHeroRange.PropertyChanged += HandlePropertyChanged;
			EffStacksizeRange.PropertyChanged += HandlePropertyChanged;
			EffStackOnFirstActionAmongVpipedRange.PropertyChanged += HandlePropertyChanged;
			EffStackOnFirstActionRange.PropertyChanged += HandlePropertyChanged;
			EffStackAmongNextPlayersRange.PropertyChanged += HandlePropertyChanged;
			// The two collections use separate handlers, but both only raise Changed, so adding or
			// removing a filter counts as an edit.
			IncludingFilters.Items.CollectionChanged += HandleCollectionItemsChanged;
			ExcludingFilters.Items.CollectionChanged += HandleListCollectionItemsChanged;

			IsIgnored = model.IsIgnored;
			OpportunitiesRange = new RangeViewModel(model.Opportunities, Range.ZeroToInf);
			OpportunitiesRange.PropertyChanged += HandlePropertyChanged;

			// A filter is preselected only when the model holds a nonzero id that was set manually
			// and still resolves to a valid Filter. The short-circuiting checks mean
			// GetEntityOrThrow runs only for such an id; in every other case the dialog starts
			// with null.
			OpportunitiesFilterDialog =
					new SelectableMultiEntityViewModel<Filter>(
							model.OpportuniesFilterId != 0 && model.IsOpportunityFilterIdSetManually && model.OpportuniesFilterId.IsValidEntityId<Filter>() ? model.OpportuniesFilterId.GetEntityOrThrow<Filter>() :
									null,
							true);
			OpportunitiesFilterDialog.PropertyChanged += HandlePropertyChanged;

			// The dialog is given the set of selected rooms. When the model has a non-empty
			// exclusion list, that set is the inclusion list, or every room when there is none,
			// minus the excluded rooms. Otherwise it is the inclusion list, or the cached full
			// list when that is null. For example, with no inclusion list and two excluded rooms,
			// every other room starts selected.
			RoomsDialog = model.ExcludingRooms != null && model.ExcludingRooms.Count != 0
					? new RoomsDialogViewModel((model.IncludingRooms ?? RoomsHelper.AllRooms).Except(model.ExcludingRooms).ToList(), true)
					: new RoomsDialogViewModel(model.IncludingRooms ?? DisplayOptionsViewModel.AllRoomsList, true);

			PlayerPostedStraddle = model.PlayerPostedStraddle;
			HeroPostedStraddle = model.HeroPostedStraddle;
			HandHasStraddle = model.HandHasStraddle;
			PlayerNotPostedStraddle = model.PlayerNotPostedStraddle;
			HeroNotPostedStraddle = model.HeroNotPostedStraddle;
			HandHasNotStraddle = model.HandHasNotStraddle;

			// With no game stored, IsOmaha and IsHoldem are not assigned and keep their previous
			// values; this path still resets IsSettingModel and raises ModelUpdated, just like the
			// normal end.
			if (!model.PokerGame.HasValue)
			{
				IsSettingModel = false;
				ModelUpdated();
				return;
			}

			IsOmaha = model.PokerGame == PokerGames.Omaha;
			IsHoldem = model.PokerGame == PokerGames.TexasHoldem;

			IsSettingModel = false;
			ModelUpdated();
		}

		/// <summary>
		/// Writes the editor state into the passed model and returns that same instance. Each M/BB
		/// pair is first reset to ZeroToInf on both sides, and then at most one side receives the
		/// edited range. A range left unbounded therefore clears both sides, and a bounded one
		/// lands only under the selected unit.
		/// </summary>
		public override DisplayOptions GetModel(DisplayOptions model)
		{
			// Reset here at the top; its M counterpart is reset much further down, but both are
			// ZeroToInf before that range is written.
			model.EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;

			model.InitialStacksizeInMRange = Range.ZeroToInf;
			model.InitialStacksizeInBBRange = Range.ZeroToInf;

			// A range still equal to ZeroToInf is written nowhere. Otherwise the BB flag decides,
			// and any state where it is false, including both flags false, writes to the M side.
			// For example, 10..30 with IsStacksizeInBB true sets InitialStacksizeInBBRange to
			// 10..30 and leaves the M range at ZeroToInf.
			if (!StacksizeRange.GetModel().Equals(Range.ZeroToInf))
			{
				if (IsStacksizeInBB)
				{

					model.InitialStacksizeInBBRange = StacksizeRange.GetModel();
				}
				else
				{
					model.InitialStacksizeInMRange = StacksizeRange.GetModel();
				}
			}

			model.InitialPlayersRange = PlayersInHandRange.GetModel();
			model.BBRange = BigBlindRange.GetModel();
			model.Ante = AnteRange.GetModel();
			model.Chipsum = ChipsumRange.GetModel();
			model.HideWhenPlayerFolded = HideIfPlayerFolded;

			model.Position = PlayersPositions.GetModel();
			model.HerosPosition = HerosPositions.GetModel();
			// Filters are persisted by Id only.
			model.ExcludingFilters = ExcludingFilters.GetModel().Select(x => x.Id).ToList();
			model.FiltersToHit = IncludingFilters.GetModel().Select(x => x.Id).ToList();
			model.IsExcludingFiltersOR = IsExcludingFiltersOr;
			model.IsIncludingFiltersOR = IsIncludingFiltersOr;
			model.HandsRange = HandsRange.GetModel();

			model.HerosInitialStacksizeInBBRange = Range.ZeroToInf;
			model.HerosInitialStacksizeInMRange = Range.ZeroToInf;

			if (!HerosStacksizeRange.GetModel().Equals(Range.ZeroToInf))
			{
				if (IsHerosStacksizeInBB)
				{
					model.HerosInitialStacksizeInBBRange = HerosStacksizeRange.GetModel();
				}
				else
				{
					model.HerosInitialStacksizeInMRange = HerosStacksizeRange.GetModel();
				}
			}

			model.EffInitialStackVsHeroInBB = Range.ZeroToInf;
			model.EffInitialStackVsHeroInM = Range.ZeroToInf;

			if (!EffStackVsHeroRange.GetModel().Equals(Range.ZeroToInf))
			{
				if (IsEffStackVsHeroInBB)
				{
					model.EffInitialStackVsHeroInBB = EffStackVsHeroRange.GetModel();
				}
				else
				{
					model.EffInitialStackVsHeroInM = EffStackVsHeroRange.GetModel();
				}
			}

			model.EffInitialStacksizeInBBRange = Range.ZeroToInf;
			model.EffInitialStacksizeInMRange = Range.ZeroToInf;

			if (!EffStacksizeRange.GetModel().Equals(Range.ZeroToInf))
			{
				if (IsInitialEffStacksizeInBB)
				{
					model.EffInitialStacksizeInBBRange = EffStacksizeRange.GetModel();
				}
				else
				{
					model.EffInitialStacksizeInMRange = EffStacksizeRange.GetModel();
				}
			}

			model.IsHuOnFlop = IsHuOnFlop;

			model.IsNotPacific = IsNotPacific;
			model.IsPlayerDid3bet = IsPlayerDid3bet;
			model.IsPlayerDidCall3bet = IsPlayerDidCall3bet;
			model.IsPlayerDidCallOpenRaise = IsPlayerDidCallOpenRaise;
			model.IsPlayerDidOpenRaise = IsPlayerDidOpenRaise;
			model.IsZoom = IsZoom;
			model.PlayersLeftRange = PlayersLeftInHandRange.GetModel();
			model.ShowOnFlop = ShowOnFlop;
			model.ShowOnPreflop = ShowOnPreflop;
			model.ShowOnTurn = ShowOnTurn;
			model.ShowOnRiver = ShowOnRiver;
			model.IsIgnored = IsIgnored;

			// The GetId result is stored as it is, and the "set manually" flag follows from it:
			// any nonzero id counts as manual, and zero clears the flag.
			model.OpportuniesFilterId = OpportunitiesFilterDialog.GetId();
			model.IsOpportunityFilterIdSetManually = model.OpportuniesFilterId != 0;

			// Rooms are rewritten only when the dialog reports a changed selection; otherwise the
			// model's existing inclusion and exclusion lists stay as they were.
			if (RoomsDialog.WasSelectionChanged)
			{
				var includingRooms = RoomsDialog.GetModel();

				// Selecting every room or none stores no restriction at all, so an empty selection
				// reloads in SetModel as every room selected. Otherwise the threshold is the
				// integer half of RoomsCount. With 10 rooms, 7 selected stores the 3 unselected
				// rooms as exclusions, 5 selected reaches the threshold and also goes to
				// exclusions, and 3 selected stores those 3 as inclusions.
				if (includingRooms.Count == RoomsHelper.RoomsCount || includingRooms.Count == 0)
				{
					model.IncludingRooms = null;
					model.ExcludingRooms = null;
				}
				else if (includingRooms.Count >= RoomsHelper.RoomsCount / 2)
				{
					model.IncludingRooms = null;
					model.ExcludingRooms = RoomsHelper.AllRooms.Except(includingRooms).ToList();
				}
				else
				{
					model.ExcludingRooms = null;
					model.IncludingRooms = includingRooms.ToList();
				}
			}

			model.IsInPositionToHero = IsInPositionToHeroOnPostflop;
			model.IsOutOfPositionToHero = IsOutOfPositionToHeroOnPostflop;

			// The preflop "after hero" flag maps to the model's in-position flag and "before hero"
			// maps to out-of-position, matching the assignments in SetModel.
			model.IsInPositionToHeroPreflop = IsActsOnPreflopAfterHero;
			model.IsOutOfPositionToHeroPreflop = IsActsOnPreflopBeforeHero;

			model.IsFish = IsFish;
			model.IsReg = IsReg;

			model.PlayerPostedStraddle = PlayerPostedStraddle;
			model.HeroPostedStraddle = HeroPostedStraddle;
			model.HandHasStraddle = HandHasStraddle;
			model.PlayerNotPostedStraddle = PlayerNotPostedStraddle;
			model.HeroNotPostedStraddle = HeroNotPostedStraddle;
			model.HandHasNotStraddle = HandHasNotStraddle;

			// The M side of this pair is reset only here, just before the branch below, while its
			// BB side was reset at the top of the method.
			model.EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;
			if (!EffStackAmongNextPlayersRange.GetModel().Equals(Range.ZeroToInf))
			{
				if (IsEffStackAmongNextPlayersInBB)
				{
					model.EffInitialStackAmongNextPlayersInBB = EffStackAmongNextPlayersRange.GetModel();
				}
				else
				{
					model.EffInitialStackAmongNextPlayersInM = EffStackAmongNextPlayersRange.GetModel();
				}
			}
			model.EffStackOnFirstActionRange = EffStackOnFirstActionRange.GetModel();
			model.IsEffStackOnFirstActionInBB = IsEffStackOnFirstActionInBB;
			model.EffStackOnFirstActionAmongVpipedRange = EffStackOnFirstActionAmongVpipedRange.GetModel();
			model.IsEffStackOnFirstActionAmongVpipedInBB = IsEffStackOnFirstActionAmongVpipedInBB;
			model.Opportunities = OpportunitiesRange.GetModel();

			// Omaha takes precedence if both flags are set. With neither set, PokerGame becomes
			// null, and SetModel reads that back by leaving both flags unassigned.
			model.PokerGame = IsOmaha ? PokerGames.Omaha : IsHoldem ? PokerGames.TexasHoldem : default(PokerGames?);

			return model;
		}

		/// <summary>
		/// Like the other properties below, the setter raises PropertyChanged even when the same
		/// value is assigned again. Assigning a new child here does not attach
		/// HandlePropertyChanged to it; SetModel does that itself after assigning.
		/// </summary>
		public RangeViewModel PlayersInHandRange
		{
			get => _playersInHandRange;
			set
			{
				_playersInHandRange = value;
				RaisePropertyChanged(nameof(PlayersInHandRange));
			}
		}

		public RangeViewModel BigBlindRange
		{
			get => _bigBlindRange;
			set
			{
				_bigBlindRange = value;
				RaisePropertyChanged(nameof(BigBlindRange));
			}
		}

		public RangeViewModel AnteRange
		{
			get => _anteRange;
			set
			{
				_anteRange = value;
				RaisePropertyChanged(nameof(AnteRange));
			}
		}

		public RangeViewModel StacksizeRange
		{
			get => _stacksizeRange;
			set
			{
				_stacksizeRange = value;
				RaisePropertyChanged(nameof(StacksizeRange));
			}
		}

		public bool IsStacksizeInM
		{
			get => _isStacksizeInM;
			set
			{
				_isStacksizeInM = value;
				RaisePropertyChanged(nameof(IsStacksizeInM));
			}
		}

		public bool IsStacksizeInBB
		{
			get => _isStacksizeInBB;
			set
			{
				_isStacksizeInBB = value;
				RaisePropertyChanged(nameof(IsStacksizeInBB));
			}
		}

		public RangeViewModel EffStacksizeRange
		{
			get => _effStacksizeRange;
			set
			{
				_effStacksizeRange = value;
				RaisePropertyChanged(nameof(EffStacksizeRange));
			}
		}

		public bool IsInitialEffStacksizeInM
		{
			get => _isInitialEffStacksizeInM;
			set
			{
				_isInitialEffStacksizeInM = value;
				RaisePropertyChanged(nameof(IsInitialEffStacksizeInM));
			}
		}

		public bool IsInitialEffStacksizeInBB
		{
			get => _isInitialEffStacksizeInBB;
			set
			{
				_isInitialEffStacksizeInBB = value;
				RaisePropertyChanged(nameof(IsInitialEffStacksizeInBB));
			}
		}

		public RangeViewModel HerosStacksizeRange
		{
			get => _herosStacksizeRange;
			set
			{
				_herosStacksizeRange = value;
				RaisePropertyChanged(nameof(HerosStacksizeRange));
			}
		}

		public bool IsHerosStacksizeInBB
		{
			get => _isHerosStacksizeInBB;
			set
			{
				_isHerosStacksizeInBB = value;
				RaisePropertyChanged(nameof(IsHerosStacksizeInBB));
			}
		}

		public bool IsHerosStacksizeInM
		{
			get => _isHerosStacksizeInM;
			set
			{
				_isHerosStacksizeInM = value;
				RaisePropertyChanged(nameof(IsHerosStacksizeInM));
			}
		}

		public RangeViewModel EffStackVsHeroRange
		{
			get => _effStackVsHeroRange;
			set
			{
				_effStackVsHeroRange = value;
				RaisePropertyChanged(nameof(EffStackVsHeroRange));
			}
		}

		public RangeViewModel EffStackAmongNextPlayersRange
		{
			get => _effStackAmongNextPlayersRange;
			set
			{
				_effStackAmongNextPlayersRange = value;
				RaisePropertyChanged(nameof(EffStackAmongNextPlayersRange));
			}
		}

		public bool IsEffStackAmongNextPlayersInBB
		{
			get => _isEffStackAmongNextPlayersInBB;
			set
			{
				_isEffStackAmongNextPlayersInBB = value;
				RaisePropertyChanged(nameof(IsEffStackAmongNextPlayersInBB));
			}
		}

		public bool IsEffStackAmongNextPlayersInM
		{
			get => _isEffStackAmongNextPlayersInM;
			set
			{
				_isEffStackAmongNextPlayersInM = value;
				RaisePropertyChanged(nameof(IsEffStackAmongNextPlayersInM));
			}
		}

		public bool IsEffStackVsHeroInBB
		{
			get => _isEffStackVsHeroInBB;
			set
			{
				_isEffStackVsHeroInBB = value;
				RaisePropertyChanged(nameof(IsEffStackVsHeroInBB));
			}
		}

		public bool IsEffStackVsHeroInM
		{
			get => _isEffStackVsHeroInM;
			set
			{
				_isEffStackVsHeroInM = value;
				RaisePropertyChanged(nameof(IsEffStackVsHeroInM));
			}
		}

		public RangeViewModel HandsRange
		{
			get => _handsRange;
			set
			{
				_handsRange = value;
				RaisePropertyChanged(nameof(HandsRange));
			}
		}

		public bool ConsiderStacksizeInTheEndOfLastHand
		{
			get => _considerStacksizeInTheEndOfLastHand;
			set
			{
				_considerStacksizeInTheEndOfLastHand = value;
				RaisePropertyChanged(nameof(ConsiderStacksizeInTheEndOfLastHand));
			}
		}

		public PositionsDialogViewModel PlayersPositions
		{
			get => _playersPositions;
			set
			{
				_playersPositions = value;
				RaisePropertyChanged(nameof(PlayersPositions));
			}
		}

		public PositionsDialogViewModel HerosPositions
		{
			get => _herosPositions;
			set
			{
				_herosPositions = value;
				RaisePropertyChanged(nameof(HerosPositions));
			}
		}

		public ListViewModel<Filter, MultiEntityViewModel<Filter>> IncludingFilters
		{
			get => _includingFilters;
			set
			{
				_includingFilters = value;
				RaisePropertyChanged(nameof(IncludingFilters));
			}
		}

		public ListViewModel<Filter, MultiEntityViewModel<Filter>> ExcludingFilters
		{
			get => _excludingFilters;
			set
			{
				_excludingFilters = value;
				RaisePropertyChanged(nameof(ExcludingFilters));
			}
		}

		public bool IsIncludingFiltersOr
		{
			get => _isIncludingFiltersOr;
			set
			{
				_isIncludingFiltersOr = value;
				RaisePropertyChanged(nameof(IsIncludingFiltersOr));
			}
		}

		public bool IsExcludingFiltersOr
		{
			get => _isExcludingFiltersOr;
			set
			{
				_isExcludingFiltersOr = value;
				RaisePropertyChanged(nameof(IsExcludingFiltersOr));
			}
		}

		/// <summary>
		/// Setting either position flag recomputes the "doesn't matter" flag before this property's
		/// own notification, so IsPositionPostlopDoesntMatter is notified first when it changes.
		/// </summary>
		public bool IsInPositionToHeroOnPostflop
		{
			get => _isInPositionToHeroOnPostflop;
			set
			{
				_isInPositionToHeroOnPostflop = value;

				SetIsPositionPostlopDoesntMatter();

				RaisePropertyChanged(nameof(IsInPositionToHeroOnPostflop));
			}
		}

		public bool IsOutOfPositionToHeroOnPostflop
		{
			get => _isOutOfPositionToHeroOnPostflop;
			set
			{
				_isOutOfPositionToHeroOnPostflop = value;

				SetIsPositionPostlopDoesntMatter();

				RaisePropertyChanged(nameof(IsOutOfPositionToHeroOnPostflop));
			}
		}



		/// <summary>
		/// The public setter writes the value directly and leaves the two position flags untouched;
		/// it is overwritten the next time either of those flags is set.
		/// </summary>
		public bool IsPositionPostlopDoesntMatter
		{
			get => _isPositionPostlopDoesntMatter;
			set
			{
				_isPositionPostlopDoesntMatter = value;
				RaisePropertyChanged(nameof(IsPositionPostlopDoesntMatter));
			}
		}



		/// <summary>
		/// Works like the postflop pair: each set recomputes IsActsOnPreflopDoesntMatter before
		/// raising this property's notification.
		/// </summary>
		public bool IsActsOnPreflopBeforeHero
		{
			get => _isActsOnPreflopBeforeHero;
			set
			{
				_isActsOnPreflopBeforeHero = value;

				SetIsActsOnPreflopDoesntMatter();

				RaisePropertyChanged(nameof(IsActsOnPreflopBeforeHero));
			}
		}

		public bool IsActsOnPreflopAfterHero
		{
			get => _isActsOnPreflopAfterHero;
			set
			{
				_isActsOnPreflopAfterHero = value;

				SetIsActsOnPreflopDoesntMatter();

				RaisePropertyChanged(nameof(IsActsOnPreflopAfterHero));
			}
		}

		public bool IsActsOnPreflopDoesntMatter
		{
			get => _isActsOnPreflopDoesntMatter;
			set
			{
				_isActsOnPreflopDoesntMatter = value;
				RaisePropertyChanged(nameof(IsActsOnPreflopDoesntMatter));
			}
		}

		public bool IsReg
		{
			get => _isReg;
			set
			{
				_isReg = value;
				RaisePropertyChanged(nameof(IsReg));
			}
		}

		public bool IsFish
		{
			get => _isFish;
			set
			{
				_isFish = value;
				RaisePropertyChanged(nameof(IsFish));
			}
		}

		public bool IsZoom
		{
			get => _isZoom;
			set
			{
				_isZoom = value;
				RaisePropertyChanged(nameof(IsZoom));
			}
		}

		public bool IsNotPacific
		{
			get => _isNotPacific;
			set
			{
				_isNotPacific = value;
				RaisePropertyChanged(nameof(IsNotPacific));
			}
		}

		public RangeViewModel ChipsumRange
		{
			get => _chipsumRange;
			set
			{
				_chipsumRange = value;
				RaisePropertyChanged(nameof(ChipsumRange));
			}
		}

		/// <summary>
		/// Notifies for the street first and then recomputes IsAllStreetsSelected, which raises its
		/// own notification only if its value changed.
		/// </summary>
		public bool ShowOnPreflop
		{
			get => _showOnPreflop;
			set
			{
				_showOnPreflop = value;

				RaisePropertyChanged(nameof(ShowOnPreflop));

				UpdateIsAllStreetsSelected();
			}
		}

		public bool ShowOnFlop
		{
			get => _showOnFlop;
			set
			{
				_showOnFlop = value;

				RaisePropertyChanged(nameof(ShowOnFlop));

				UpdateIsAllStreetsSelected();
			}
		}

		public bool ShowOnTurn
		{
			get => _showOnTurn;
			set
			{
				_showOnTurn = value;

				RaisePropertyChanged(nameof(ShowOnTurn));

				UpdateIsAllStreetsSelected();
			}
		}

		public bool ShowOnRiver
		{
			get => _showOnRiver;
			set
			{
				_showOnRiver = value;

				RaisePropertyChanged(nameof(ShowOnRiver));

				UpdateIsAllStreetsSelected();
			}
		}

		public RangeViewModel PlayersLeftInHandRange
		{
			get => _playersLeftInHandRange;
			set
			{
				_playersLeftInHandRange = value;
				RaisePropertyChanged(nameof(PlayersLeftInHandRange));
			}
		}

		public bool HideIfPlayerFolded
		{
			get => _hideIfPlayerFolded;
			set
			{
				_hideIfPlayerFolded = value;
				RaisePropertyChanged(nameof(HideIfPlayerFolded));
			}
		}

		public RangeViewModel EffStackOnFirstActionRange
		{
			get => _effStackOnFirstActionRange;
			set
			{
				_effStackOnFirstActionRange = value;
				RaisePropertyChanged(nameof(EffStackOnFirstActionRange));
			}
		}

		public bool IsEffStackOnFirstActionInBB
		{
			get => _isEffStackOnFirstActionInBB;
			set
			{
				_isEffStackOnFirstActionInBB = value;
				RaisePropertyChanged(nameof(IsEffStackOnFirstActionInBB));
			}
		}

		public bool IsEffStackOnFirstActionInM
		{
			get => _isEffStackOnFirstActionInM;
			set
			{
				_isEffStackOnFirstActionInM = value;
				RaisePropertyChanged(nameof(IsEffStackOnFirstActionInM));
			}
		}

		public RangeViewModel EffStackOnFirstActionAmongVpipedRange
		{
			get => _effStackOnFirstActionAmongVpipedRange;
			set
			{
				_effStackOnFirstActionAmongVpipedRange = value;
				RaisePropertyChanged(nameof(EffStackOnFirstActionAmongVpipedRange));
			}
		}

		public bool IsEffStackOnFirstActionAmongVpipedInBB
		{
			get => _isEffStackOnFirstActionAmongVpipedInBB;
			set
			{
				_isEffStackOnFirstActionAmongVpipedInBB = value;
				RaisePropertyChanged(nameof(IsEffStackOnFirstActionAmongVpipedInBB));
			}
		}

		public bool IsEffStackOnFirstActionAmongVpipedInM
		{
			get => _isEffStackOnFirstActionAmongVpipedInM;
			set
			{
				_isEffStackOnFirstActionAmongVpipedInM = value;
				RaisePropertyChanged(nameof(IsEffStackOnFirstActionAmongVpipedInM));
			}
		}

		public bool IsPlayerDidOpenRaise
		{
			get => _isPlayerDidOpenRaise;
			set
			{
				_isPlayerDidOpenRaise = value;
				RaisePropertyChanged(nameof(IsPlayerDidOpenRaise));
			}
		}

		public bool IsPlayerDid3bet
		{
			get => _isPlayerDid3bet;
			set
			{
				_isPlayerDid3bet = value;
				RaisePropertyChanged(nameof(IsPlayerDid3bet));
			}
		}

		public bool IsPlayerDidCall3bet
		{
			get => _isPlayerDidCall3bet;
			set
			{
				_isPlayerDidCall3bet = value;
				RaisePropertyChanged(nameof(IsPlayerDidCall3bet));
			}
		}

		public bool IsPlayerDidCallOpenRaise
		{
			get => _isPlayerDidCallOpenRaise;
			set
			{
				_isPlayerDidCallOpenRaise = value;
				RaisePropertyChanged(nameof(IsPlayerDidCallOpenRaise));
			}
		}

		public bool IsHuOnFlop
		{
			get => _isHuOnFlop;
			set
			{
				_isHuOnFlop = value;
				RaisePropertyChanged(nameof(IsHuOnFlop));
			}
		}

		/// <summary>
		/// Setting this directly does not change the four street flags; the next ShowOn setter
		/// recomputes it from them.
		/// </summary>
		public bool IsAllStreetsSelected
		{
			get => _isAllStreetsSelected;
			set
			{
				_isAllStreetsSelected = value;
				RaisePropertyChanged(nameof(IsAllStreetsSelected));
			}
		}

		public bool IsIgnored
		{
			get => _isIgnored;
			set
			{
				_isIgnored = value;
				RaisePropertyChanged(nameof(IsIgnored));
			}
		}

		public RangeViewModel OpportunitiesRange
		{
			get => _opportunitiesRange;
			set
			{
				_opportunitiesRange = value;
				RaisePropertyChanged(nameof(OpportunitiesRange));
			}
		}

		public SelectableMultiEntityViewModel<Filter> OpportunitiesFilterDialog
		{
			get => _opportunitiesFilterDialog;
			set
			{
				_opportunitiesFilterDialog = value;
				RaisePropertyChanged(nameof(OpportunitiesFilterDialog));
			}
		}

		public RoomsDialogViewModel RoomsDialog
		{
			get => _roomsDialog;
			set
			{
				_roomsDialog = value;
				RaisePropertyChanged(nameof(RoomsDialog));
			}
		}

		public bool PlayerPostedStraddle
		{
			get => _playerPostedStraddle;
			set
			{
				_playerPostedStraddle = value;
				RaisePropertyChanged(nameof(PlayerPostedStraddle));
			}
		}

		public bool HeroPostedStraddle
		{
			get => _heroPostedStraddle;
			set
			{
				_heroPostedStraddle = value;
				RaisePropertyChanged(nameof(HeroPostedStraddle));
			}
		}

		public bool HandHasStraddle
		{
			get => _handHasStraddle;
			set
			{
				_handHasStraddle = value;
				RaisePropertyChanged(nameof(HandHasStraddle));
			}
		}

		public bool PlayerNotPostedStraddle
		{
			get => _playerNotPostedStraddle;
			set
			{
				_playerNotPostedStraddle = value;
				RaisePropertyChanged(nameof(PlayerNotPostedStraddle));
			}
		}

		public bool HeroNotPostedStraddle
		{
			get => _heroNotPostedStraddle;
			set
			{
				_heroNotPostedStraddle = value;
				RaisePropertyChanged(nameof(HeroNotPostedStraddle));
			}
		}

		public bool HandHasNotStraddle
		{
			get => _handHasNotStraddle;
			set
			{
				_handHasNotStraddle = value;
				RaisePropertyChanged(nameof(HandHasNotStraddle));
			}
		}

		public bool IsOmaha
		{
			get => _isOmaha;
			set
			{
				_isOmaha = value;
				RaisePropertyChanged(nameof(IsOmaha));
			}
		}

		public bool IsHoldem
		{
			get => _isHoldem;
			set
			{
				_isHoldem = value;
				RaisePropertyChanged(nameof(IsHoldem));
			}
		}

		/// <summary>
		/// Assigns only on a real change, so IsAllStreetsSelected raises PropertyChanged only when
		/// it flips. For example, with preflop, flop and turn already on, turning river on flips it
		/// to true.
		/// </summary>
		private void UpdateIsAllStreetsSelected()
		{
			var isAllStreetsSelected = ShowOnFlop && ShowOnRiver && ShowOnTurn && ShowOnPreflop;
			if (IsAllStreetsSelected != isAllStreetsSelected)
			{
				IsAllStreetsSelected = isAllStreetsSelected;
			}
		}

		/// <summary>
		/// Attached in SetModel to every child range, position and opportunities view model. Any
		/// property change in a child is reported as one Changed, without the property name.
		/// </summary>
		private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			Changed();
		}

		/// <summary>
		/// "Doesn't matter" is set exactly when neither "after hero" nor "before hero" is.
		/// </summary>
		private void SetIsActsOnPreflopDoesntMatter()
		{
			// Assigns only when the value differs, so its setter does not raise a notification on
			// every flag change.
			var doesntMatter = !IsActsOnPreflopAfterHero && !IsActsOnPreflopBeforeHero;
			if (IsActsOnPreflopDoesntMatter != doesntMatter)
			{
				IsActsOnPreflopDoesntMatter = doesntMatter;
			}
		}

		/// <summary>
		/// Same rule as SetIsActsOnPreflopDoesntMatter, applied to the postflop position flags.
		/// </summary>
		private void SetIsPositionPostlopDoesntMatter()
		{
			var doesntMatter = !IsInPositionToHeroOnPostflop && !IsOutOfPositionToHeroOnPostflop;
			if (IsPositionPostlopDoesntMatter != doesntMatter)
			{
				IsPositionPostlopDoesntMatter = doesntMatter;
			}
		}

		private void HandleFilterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			Changed();
		}

		/// <summary>
		/// Attached to IncludingFilters.Items; the next handler is attached to
		/// ExcludingFilters.Items. Both forward any collection change as Changed.
		/// </summary>
		private void HandleCollectionItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			Changed();
		}

		private void HandleListCollectionItemsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			Changed();
		}

		/// <summary>
		/// Raised at the end of SetModel, after IsSettingModel has been reset. Starting with an
		/// empty handler means invoking it needs no null check, even when nothing has subscribed.
		/// </summary>
		public event Action ModelUpdated = () => { };

		/// <summary>
		/// In this class, Changed is raised only by the forwarding handlers, not by this view
		/// model's own setters such as IsReg or ShowOnFlop.
		/// </summary>
		public event Action Changed = () => { };
	}
}
