/*
 * Holds the display conditions as protobuf members whose defaults all mean no condition: positions
 * All, the two player-count ranges 2 to 10, the other ranges ZeroToInf, the per-street Show flags
 * true, and the rest false, empty or null. IsDefault checks an instance against a fresh one value
 * by value. The two Can methods tell whether the options can be decided when a hand starts or must
 * wait for its actions and the other filters' hits.
 */
using System.Collections.Generic;
using KellermanSoftware.CompareNetObjects;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// When a stat page item or a table cell is shown in the HUD: conditions on the hand, the player
    /// and the hero, read by DataView.DisplayOptionsHelper and edited by DisplayOptionsViewModel.
    /// A new instance sets no condition. Stored with protobuf-net, so the member numbers must stay; the members whose default is not zero are always written.
    /// </summary>
    [ProtoContract]
    public class DisplayOptions
    {
        /// <summary>
        /// The options that set no condition.
        /// </summary>
        public static DisplayOptions Default => new DisplayOptions();

        /// <summary>
        /// protobuf-net skips a value equal to its type's zero. With All as the default, a Position
        /// of zero would then not be written and would load back as All, so IsRequired makes it
        /// written.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public Positions Position { get; set; } = Positions.All;

        /// <summary>
        /// Always written, for the same reason as Position.
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public Positions HerosPosition { get; set; } = Positions.All;

        /// <summary>
        /// One of the two ranges defaulting to 2 to 10 rather than ZeroToInf; IsDefault compares
        /// against this, so widening it to ZeroToInf makes the options non-default.
        /// </summary>
        [ProtoMember(3)]
        public Range InitialPlayersRange { get; set; } = new Range(2, 10);

        [ProtoMember(4)]
        public Range BBRange { get; set; } = Range.ZeroToInf;

        [ProtoMember(5)]
        public Range Ante { get; set; } = Range.ZeroToInf;

        [ProtoMember(6)]
        public Range Chipsum { get; set; } = Range.ZeroToInf;

        [ProtoMember(7)]
        public Range InitialStacksizeInMRange { get; set; } = Range.ZeroToInf;

        [ProtoMember(8)]
        public Range InitialStacksizeInBBRange { get; set; } = Range.ZeroToInf;

        [ProtoMember(9)]
        public Range EffInitialStacksizeInMRange { get; set; } = Range.ZeroToInf;

        [ProtoMember(10)]
        public Range EffInitialStacksizeInBBRange { get; set; } = Range.ZeroToInf;

        [ProtoMember(11)]
        public Range EffInitialStackAmongNextPlayersInBB { get; set; } = Range.ZeroToInf;

        [ProtoMember(12)]
        public Range EffInitialStackAmongNextPlayersInM { get; set; } = Range.ZeroToInf;

        [ProtoMember(13)]
        public Range EffInitialStackVsHeroInBB { get; set; } = Range.ZeroToInf;

        [ProtoMember(14)]
        public Range EffInitialStackVsHeroInM { get; set; } = Range.ZeroToInf;

        [ProtoMember(15)]
        public Range HerosInitialStacksizeInBBRange { get; set; } = Range.ZeroToInf;

        [ProtoMember(16)]
        public Range HerosInitialStacksizeInMRange { get; set; } = Range.ZeroToInf;

        [ProtoMember(17)]
        public Range HandsRange { get; set; } = Range.ZeroToInf;

        [ProtoMember(18)]
        public Range PlayersLeftRange { get; set; } = new Range(2, 10);

        [ProtoMember(19)]
        public Range EffStackOnFirstActionRange { get; set; } = Range.ZeroToInf;

        [ProtoMember(20)]
        public Range EffStackOnFirstActionAmongVpipedRange { get; set; } = Range.ZeroToInf;

        [ProtoMember(21)]
        public Range Opportunities { get; set; } = Range.ZeroToInf;

        [ProtoMember(22)]
        public bool IsIgnored { get; set; }

        [ProtoMember(23)]
        public bool IsInPositionToHero { get; set; }

        [ProtoMember(24)]
        public bool IsOutOfPositionToHero { get; set; }

        [ProtoMember(25)]
        public bool IsInPositionToHeroPreflop { get; set; }

        [ProtoMember(26)]
        public bool IsOutOfPositionToHeroPreflop { get; set; }

        [ProtoMember(27)]
        public bool IsReg { get; set; }

        [ProtoMember(28)]
        public bool IsFish { get; set; }

        [ProtoMember(29)]
        public bool IsZoom { get; set; }

        [ProtoMember(30)]
        public bool IsPacific { get; set; }

        [ProtoMember(31)]
        public bool IsNotPacific { get; set; }

        [ProtoMember(32)]
        public bool IsEffStackOnFirstActionInBB { get; set; }

        [ProtoMember(33)]
        public bool IsEffStackOnFirstActionAmongVpipedInBB { get; set; }

        [ProtoMember(34)]
        public bool PlayerPostedStraddle { get; set; }

        [ProtoMember(35)]
        public bool HeroPostedStraddle { get; set; }

        [ProtoMember(36)]
        public bool HandHasStraddle { get; set; }

        [ProtoMember(37)]
        public bool HandHasNotStraddle { get; set; }

        [ProtoMember(38)]
        public bool PlayerNotPostedStraddle { get; set; }

        [ProtoMember(39)]
        public bool HeroNotPostedStraddle { get; set; }

        [ProtoMember(40)]
        public bool IsIncludingFiltersOR { get; set; }

        [ProtoMember(41)]
        public bool IsExcludingFiltersOR { get; set; }

        [ProtoMember(42)]
        public bool HideWhenPlayerFolded { get; set; }

        [ProtoMember(43)]
        public bool IsPlayerDid3bet { get; set; }

        [ProtoMember(44)]
        public bool IsPlayerDidCall3bet { get; set; }

        [ProtoMember(45)]
        public bool IsPlayerDidCallOpenRaise { get; set; }

        [ProtoMember(46)]
        public bool IsPlayerDidOpenRaise { get; set; }

        [ProtoMember(47)]
        public bool IsHuOnFlop { get; set; }

        /// <summary>
        /// Same reason as Position: without IsRequired a false would not be written and would load
        /// back as true, turning preflop display back on. CanHitOnHandStart is false while this is
        /// false.
        /// </summary>
        [ProtoMember(48, IsRequired = true)]
        public bool ShowOnPreflop { get; set; } = true;

        [ProtoMember(49, IsRequired = true)]
        public bool ShowOnFlop { get; set; } = true;

        [ProtoMember(50, IsRequired = true)]
        public bool ShowOnTurn { get; set; } = true;

        [ProtoMember(51, IsRequired = true)]
        public bool ShowOnRiver { get; set; } = true;

        [ProtoMember(52)]
        public bool IsOpportunityFilterIdSetManually { get; set; }

        /// <summary>
        /// Starts empty, not null, because CanMissOnStartButHitOnAction reads its Count.
        /// </summary>
        [ProtoMember(53)]
        public List<int> FiltersToHit { get; set; } = new List<int>();

        [ProtoMember(54)]
        public List<int> ExcludingFilters { get; set; } = new List<int>();

        [ProtoMember(55)]
        public int OpportuniesFilterId { get; set; }

        /// <summary>
        /// Null: every room (unless ExcludingRooms says otherwise).
        /// </summary>

        [ProtoMember(56)]
        public List<Rooms> IncludingRooms { get; set; }

        [ProtoMember(57)]
        public List<Rooms> ExcludingRooms { get; set; }

        /// <summary>
        /// Null: any game.
        /// </summary>

        [ProtoMember(58)]
        public PokerGames? PokerGame { get; set; }

        /// <summary>
        /// False when a condition needs what happens in the hand (actions, streets, other filters'
        /// hits), which is unknown when the hand starts.
        /// </summary>
        public bool CanHitOnHandStart()
        {
            // Every action-based flag must be off and both first-action stack ranges must stay
            // ZeroToInf; for example, setting IsHuOnFlop or narrowing EffStackOnFirstActionRange
            // makes this false.
            return ShowOnPreflop && !IsPlayerDid3bet && !IsPlayerDidCall3bet && !IsPlayerDidCallOpenRaise &&
                   !IsPlayerDidOpenRaise && !IsHuOnFlop && EffStackOnFirstActionRange.IsZeroToInf &&
                   EffStackOnFirstActionAmongVpipedRange.IsZeroToInf;
        }

        /// <summary>
        /// True when the options may miss at the start of a hand and hit later, as actions are made.
        /// </summary>
        public bool CanMissOnStartButHitOnAction()
        {
            // Adds the other filters' hits to the start check. Default options give
            // CanHitOnHandStart true and an empty FiltersToHit, so this returns false; one filter
            // id in FiltersToHit makes it true even though the start check still passes.
            return !CanHitOnHandStart() || FiltersToHit.Count > 0;
        }

        public bool IsDefault()
        {
            // Compares every instance member by value with a fresh Default, so lists count as
            // equal when their items match. Static fields and properties are left out, which keeps
            // the static Default itself out of the comparison.
            return new CompareLogic(new ComparisonConfig { CompareStaticFields = false, CompareStaticProperties = false }).Compare(this, Default).AreEqual;
        }
    }
}
