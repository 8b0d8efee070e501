/*
 * Decides whether a display option set applies to a player, split into checks made before play
 * (hand start) and checks made against live in-hand data. HitsOnHandStart gates HitsInitialOptions
 * with the extra start-of-hand conditions. HitsInitialOptionsBasedOnPreviousHand runs much the
 * same test but projects each player's position and stack into the next hand. HitsDynamicOptions
 * checks the option against PlayerDynamicDisplayData as the hand unfolds. HitsOpportunities is
 * shared by both initial checks to limit how many opportunities the player's stat data holds.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;

using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Config;

namespace ZenreVex.DataView {
    public static class DisplayOptionsHelper {
        /// <summary>
        /// Returns true only when all four steps below pass, in this order.
        /// </summary>
        public static bool HitsOnHandStart(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, 
            int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId) {
            // FiltersToHit are matched against hit filter ids only in HitsDynamicOptions, so an
            // option that lists any such filter never matches at hand start.
            if (displayOptions.FiltersToHit.Count != 0) {
                return false;
            }

            if (!HitsInitialOptions(hand, player, hero, displayOptions, playerHandsCount, playerIsFish, gameTypeStatData, contextFilterId)) {
                return false;
            }

            if (!displayOptions.CanHitOnHandStart()) {
                return false;
            }

            // Unlike HitsDynamicOptions, the players-left range is always checked here, even when
            // it is the default 2-to-10 range.
            return displayOptions.PlayersLeftRange.Contains(hand.PlayersLeftCount);
        }

        /// <summary>
        /// One short-circuiting conjunction over the current hand's recorded positions and stacks:
        /// the first false clause ends evaluation, so HitsOpportunities runs only if every earlier
        /// clause passed.
        /// </summary>
        public static bool HitsInitialOptions(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, 
            int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId) {
            // Position options are bit flags; a clause passes when the option and the player share
            // any bit, e.g. option BTN|CO with a BTN player. With no hero, or a sitting-out hero,
            // the hero clause passes when HerosPosition is exactly the full set of the eleven
            // listed positions. A sitting-out hero can also pass through a shared position bit.
            // Hero stack ranges and the vs-hero ranges pass without a hero only when they are
            // zero-to-inf. The vs-hero stack is the smaller of the two stacks: player 40 BB and
            // hero 25 BB gives 25. Null room lists and a null PokerGame place no limit.
            return !displayOptions.IsIgnored && 
                 displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount) && 
                 displayOptions.BBRange.Contains(hand.BBAmount) && ((int)displayOptions.Position & (int)player.Position) > 0 && 
                 ((hero == null || hero.IsSittingOut) && displayOptions.HerosPosition == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB) || 
                  hero != null && ((int)displayOptions.HerosPosition & (int)hero.Position) > 0) && 
                 displayOptions.InitialStacksizeInMRange.Contains(player.InitialStacksizeInM) && 
                 displayOptions.InitialStacksizeInBBRange.Contains(player.InitialStacksizeInBB) && displayOptions.EffInitialStacksizeInMRange.Contains(player.EffInitialStacksizeInM) && 
                 displayOptions.EffInitialStacksizeInBBRange.Contains(player.EffInitialStacksizeInBB) && displayOptions.EffInitialStackAmongNextPlayersInBB.Contains(player.EffStackAmongNextPlayersInBB) && 
                 displayOptions.EffInitialStackAmongNextPlayersInM.Contains(player.EffStackAmongNextPlayersInM) && displayOptions.HandsRange.Contains(playerHandsCount) && (!displayOptions.IsInPositionToHero || (hero != null && player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount, hand.HasStraddle))) && 
                 (!displayOptions.IsOutOfPositionToHero || (hero != null && !player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount, hand.HasStraddle))) && (!displayOptions.IsReg || !playerIsFish) && 
                 (!displayOptions.IsFish || playerIsFish) && (hero != null ? displayOptions.HerosInitialStacksizeInBBRange.Contains(hero.InitialStacksizeInBB) : displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf) && (hero != null 
                 ? displayOptions.HerosInitialStacksizeInMRange.Contains(hero.InitialStacksizeInM) : displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf) && 
                 (!displayOptions.IsInPositionToHeroPreflop || (hero != null && StraddleHelper.ActsLastPreflop(hand.HasStraddle, player, hero))) && 
                 (!displayOptions.IsOutOfPositionToHeroPreflop || (hero != null && StraddleHelper.ActsLastPreflop(hand.HasStraddle, hero, player))) && 
                 (!displayOptions.IsZoom || hand.IsZoom) && (!displayOptions.IsPacific || hand.Room == Rooms.Pacific) && 
                 displayOptions.Ante.Contains(hand.Ante) && HitsOpportunities(displayOptions, gameTypeStatData, contextFilterId) && (displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf || 
                (hero != null && displayOptions.EffInitialStackVsHeroInBB.Contains(System.Math.Min(player.InitialStacksizeInBB, hero.InitialStacksizeInBB)))) && 
                 (displayOptions.EffInitialStackVsHeroInM.IsZeroToInf || 
                (hero != null && displayOptions.EffInitialStackVsHeroInM.Contains(System.Math.Min(player.InitialStacksizeInM, hero.InitialStacksizeInM)))) && 
                 displayOptions.Chipsum.Contains(hand.Chipsum) && (displayOptions.IncludingRooms == null || displayOptions.IncludingRooms.Contains(hand.Room)) && 
                 (displayOptions.ExcludingRooms == null || !displayOptions.ExcludingRooms.Contains(hand.Room)) && 
                 (!displayOptions.IsNotPacific || hand.Room != Rooms.Pacific) && (displayOptions.EffStackOnFirstActionRange.IsZeroToInf || 
                (player.IsFirstToActInHand && displayOptions.EffStackOnFirstActionRange
                .Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM))) && 
                 (!displayOptions.PlayerPostedStraddle || player.PostedStraddle) && 
                 (!displayOptions.HeroPostedStraddle || hand.PlayerOnStraddle != null && hand.PlayerOnStraddle.IsHero) && 
                 (!displayOptions.HandHasStraddle || hand.HasStraddle) && 
                 (!displayOptions.HandHasNotStraddle || !hand.HasStraddle) && 
                 (!displayOptions.PlayerNotPostedStraddle || !player.PostedStraddle) && 
                 (!displayOptions.HeroNotPostedStraddle || hand.PlayerOnStraddle == null || !hand.PlayerOnStraddle.IsHero) && 
                 (displayOptions.PokerGame == null || displayOptions.PokerGame == hand.PokerGame);
        }

        /// <summary>
        /// Same test as HitsOnHandStart plus HitsInitialOptions, built from the hand just played:
        /// positions and stacks come from the players' estimates for the next hand.
        /// CanHitOnHandStart and the empty-FiltersToHit rule are folded into the expression. The
        /// players-left range is not checked. Without a hero, the hero position clause needs the
        /// full position set; there is no sitting-out case.
        /// </summary>
        public static bool HitsInitialOptionsBasedOnPreviousHand(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, 
            int handsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId) {
            // Estimated chip stacks are turned into BB or M by dividing by hand.BBAmount or
            // hand.M, then RoundDeviation. For example, a 1500 estimate with a BBAmount of 50
            // gives 30 BB before rounding. In-position checks use
            // EstimatedActivePlayersCountInNextHand. The preflop in-position flags compare raw
            // enum values instead: a player value lower than the hero's satisfies
            // IsInPositionToHeroPreflop, and a higher one satisfies IsOutOfPositionToHeroPreflop.
            // The first-action stack and straddle clauses still read the current hand's values.
            return displayOptions.CanHitOnHandStart() && !displayOptions.IsIgnored && (displayOptions.FiltersToHit.Count == 0) && 
                 displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount) && displayOptions.BBRange.Contains(hand.BBAmount) && 
                 ((int)displayOptions.Position & (int)player.EstimatedPositionInNextHand) > 0 && 
                 (hero == null && displayOptions.HerosPosition == (Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB) || 
                  hero != null && ((int)displayOptions.HerosPosition & (int)hero.EstimatedPositionInNextHand) > 0) && 
                 displayOptions.InitialStacksizeInMRange.Contains((player.EstimatedInitialStackInNextHand / hand.M).RoundDeviation()) && displayOptions.InitialStacksizeInBBRange.Contains((player.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation()) && 
                 displayOptions.EffInitialStacksizeInBBRange.Contains((player.EstimatedEffInitialStackInNextHand / hand.BBAmount).RoundDeviation()) && displayOptions.EffInitialStacksizeInMRange.Contains((player.EstimatedEffInitialStackInNextHand / hand.M).RoundDeviation()) && 
                 (displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf || 
                (hero != null && displayOptions.EffInitialStackVsHeroInBB.Contains((System.Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.BBAmount).RoundDeviation()))) && 
                 (displayOptions.EffInitialStackVsHeroInM.IsZeroToInf || 
                (hero != null && displayOptions.EffInitialStackVsHeroInM.Contains((System.Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) / hand.M).RoundDeviation()))) && 
                 (displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf || 
                (hero != null && displayOptions.HerosInitialStacksizeInBBRange.Contains((hero.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation()))) && 
                 (displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf || 
                (hero != null && displayOptions.HerosInitialStacksizeInMRange.Contains((hero.EstimatedInitialStackInNextHand / hand.M).RoundDeviation()))) && 
                 displayOptions.HandsRange.Contains(handsCount) && (!displayOptions.IsInPositionToHero || (hero != null && (player.EstimatedPositionInNextHand)
                .IsInPosition(hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle))) && 
                 (!displayOptions.IsOutOfPositionToHero || hero != null && !(player.EstimatedPositionInNextHand)
                .IsInPosition(hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand, hand.HasStraddle)) && 
                 (!displayOptions.IsReg || !playerIsFish) && (!displayOptions.IsFish || playerIsFish) && (!displayOptions.IsInPositionToHeroPreflop 
                 || hero != null && ((int)player.EstimatedPositionInNextHand).CompareTo((int)hero.EstimatedPositionInNextHand) < 0) && (!displayOptions.IsOutOfPositionToHeroPreflop 
                 || hero != null && ((int)player.EstimatedPositionInNextHand).CompareTo((int)hero.EstimatedPositionInNextHand) > 0) && 
                 (!displayOptions.IsZoom || hand.IsZoom) && (!displayOptions.IsPacific || hand.Room == Rooms.Pacific) && 
                 displayOptions.Ante.Contains(hand.Ante) && HitsOpportunities(displayOptions, gameTypeStatData, contextFilterId) && displayOptions.Chipsum.Contains(hand.Chipsum) && 
                 (displayOptions.IncludingRooms == null || displayOptions.IncludingRooms.Contains(hand.Room)) && (displayOptions.ExcludingRooms == null 
                 || !displayOptions.ExcludingRooms.Contains(hand.Room)) && 
                 (!displayOptions.IsNotPacific || hand.Room != Rooms.Pacific) && (displayOptions.EffStackOnFirstActionRange.IsZeroToInf || 
                (player.IsFirstToActInHand && displayOptions.EffStackOnFirstActionRange
                .Contains(displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM))) && 
                 (!displayOptions.PlayerPostedStraddle || player.PostedStraddle) && 
                 (!displayOptions.HeroPostedStraddle || hand.PlayerOnStraddle != null && hand.PlayerOnStraddle.IsHero) && 
                 (!displayOptions.HandHasStraddle || hand.HasStraddle) && 
                 (!displayOptions.HandHasNotStraddle || !hand.HasStraddle) && 
                 (!displayOptions.PlayerNotPostedStraddle || !player.PostedStraddle) && 
                 (!displayOptions.HeroNotPostedStraddle || hand.PlayerOnStraddle == null || !hand.PlayerOnStraddle.IsHero) && 
                 (displayOptions.PokerGame == null || displayOptions.PokerGame == hand.PokerGame);
        }

        /// <summary>
        /// A null option set places no constraint and matches. An ignored option, or a player
        /// without dynamic data, never matches.
        /// </summary>
        public static bool HitsDynamicOptions(DisplayOptions options, PlayerDynamicDisplayData data) {
            if (options == null) {
                return true;
            }

            if (options.IsIgnored || data == null) {
                return false;
            }

            // In OR mode at least one listed filter id must be among the player's hit filters;
            // otherwise every listed id must be. An empty list skips this step.
            if (options.FiltersToHit.Count > 0) {
                if (options.IsIncludingFiltersOR) {
                    if (!options.FiltersToHit.Any(x => data.HitedDisplayFiltersIds.Contains(x))) {
                        return false;
                    }
                } else {
                    if (!options.FiltersToHit.All(x => data.HitedDisplayFiltersIds.Contains(x))) {
                        return false;
                    }
                }
            }

            // Exclusion mirrors inclusion. With excluding {3,7} and hits {3}, OR mode rejects the
            // player, while AND mode passes because 7 was not hit.
            if (options.ExcludingFilters.Count > 0) {
                if (options.IsExcludingFiltersOR) {
                    if (options.ExcludingFilters.Any(x => data.HitedDisplayFiltersIds.Contains(x))) {
                        return false;
                    }
                } else {
                    if (options.ExcludingFilters.All(x => data.HitedDisplayFiltersIds.Contains(x))) {
                        return false;
                    }
                }
            }

            // A folded player stays visible only if neither this option's HideWhenPlayerFolded nor
            // the global HideHudIfFolded setting is on. Each preflop action flag requires the
            // matching action in the data. Each ShowOn flag that is off hides the option on that
            // street.
            if (!(((!options.HideWhenPlayerFolded && !ConfigHudGeneral.I.HideHudIfFolded) || !data.IsFolded) && (!options.IsPlayerDid3bet || data.Did3betPreflop) && (!options.IsPlayerDidCall3bet || data.Called3betPreflop) && (!options.IsPlayerDidCallOpenRaise || data.CalledOpenRaisePreflop) && (!options.IsPlayerDidOpenRaise || data.OpenRaisedPreflop) && (!options.IsHuOnFlop || data.IsHeadsUpOnFlop) && (options.ShowOnPreflop || data.CurrentStreet != Streets.Preflop) && (options.ShowOnFlop || data.CurrentStreet != Streets.Flop) && (options.ShowOnTurn || data.CurrentStreet != Streets.Turn) && (options.ShowOnRiver || data.CurrentStreet != Streets.River))) {
                return false;
            }

            // The 2-to-10 range is treated as unrestricted and skipped.
            if (!options.PlayersLeftRange.IsFrom2To10 && !options.PlayersLeftRange.Contains(data.PlayersLeftCount)) {
                return false;
            }

            // A restricted range rejects the player when no first-action stack was recorded,
            // judged by the BB value. IsEffStackOnFirstActionInBB picks whether the BB or the M
            // value is tested.
            if (!options.EffStackOnFirstActionRange.IsZeroToInf) {
                if (!data.EffStackOnFirstActionInBB.HasValue || !options.EffStackOnFirstActionRange.Contains(options.IsEffStackOnFirstActionInBB ? data.EffStackOnFirstActionInBB.Value : data.EffStackOnFirstActionInM.Value)) {
                    return false;
                }
            }

            // The last check: when this range is restricted, its result becomes the method's
            // result, and a missing value rejects the player.
            if (!options.EffStackOnFirstActionAmongVpipedRange.IsZeroToInf) {
                if (data.EffStackOnFirstActionAmongVpipedInBB.HasValue) {
                    return options.EffStackOnFirstActionAmongVpipedRange.Contains(options.IsEffStackOnFirstActionAmongVpipedInBB ? data.EffStackOnFirstActionAmongVpipedInBB.Value : data.EffStackOnFirstActionAmongVpipedInM.Value);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Applies only when the option or the context supplies a filter id, and the option's own
        /// id takes precedence when nonzero. Missing stat data counts as zero opportunities, so a
        /// range of 10 to infinity fails while a range starting at 0 passes. A zero-to-inf range,
        /// or no filter id at all, always passes.
        /// </summary>
        public static bool HitsOpportunities(this DisplayOptions displayOptions, GameTypeStatData gameTypeStatData, int contextFilterId) {
            if (displayOptions.OpportuniesFilterId != 0 || contextFilterId != 0) {
                if (!displayOptions.Opportunities.IsZeroToInf) {
                    if (gameTypeStatData == null) {
                        return displayOptions.Opportunities.Contains(0);
                    }
                    return displayOptions.Opportunities.Contains(gameTypeStatData.GetOpportunities(displayOptions.OpportuniesFilterId == 0 ? contextFilterId : displayOptions.OpportuniesFilterId));
                }
            }

            return true;
        }
    }
}
