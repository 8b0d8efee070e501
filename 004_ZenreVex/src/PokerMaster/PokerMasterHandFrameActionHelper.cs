/*
 * Resolves action types that a hand frame leaves unknown or ambiguous between bet and raise, using
 * the live hand state as the reference. The first pass walks players due to act, including into
 * the next street. For each player it settles the on-street action from bet amounts, any street
 * change and whether an earlier player holds an unanswered bet, then derives the overall last
 * action from it. The second pass copies the state's actions, marked as guessed, into any action
 * still unresolved. IsFacingUnactedBet supplies the shared unanswered-bet test.
 */
using Common;
using ZenreVex;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterHandFrameActionHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public  static void FillActionTypes(HandFrame handFrame, HandStateLive handState)
        {
			if (handFrame == null)
			{
				throw new System.ArgumentNullException("handFrame");
			}
			if (handState == null)
			{
				throw new System.ArgumentNullException("handState");
			}
			// When the frame is on a newer street, the state's per-street actions and bet amounts
			// describe the old street and cannot be compared directly.
			bool isStreetChanged = handFrame.StreetFrame.Street != handState.Street;
			using (System.Collections.Generic.IEnumerator<PlayerStateLive> enumerator = handState.PlayersStatesSet.EnumerateNextPlayersToActIncludingNextStreet().GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PlayerStateLive playerInfoState = enumerator.Current;
					PlayerFrame playerFrame = handFrame.GetPlayerFrame(playerInfoState.PlayerInfo.Nickname);
					if (playerFrame.LastActionOnStreet.IsUndefinedAmongBetRaise)
					{
						if (handFrame.StreetFrame.Street == Streets.Preflop)
						{
							// Ambiguous bet/raise data on preflop is rejected as invalid instead
							// of guessed.
							throw new InvalidHandLiveDataException("Uncertain action between bet or raise is not possible on preflop");
						}
						if (!isStreetChanged && playerInfoState.LastActionOnStreet.HasValue)
						{
							// On the same street, an unchanged bet keeps the state's action, while
							// a different amount means more was put in. For example, a state bet
							// of 2 and a frame bet of 6 gives Raise.
							playerFrame.LastActionOnStreetType = playerInfoState.BetAmount.IsAlmostEqual(playerFrame.BetAmount, 1E-06) ? playerInfoState.LastActionOnStreet : ActionTypes.Raise;
						}
						else
						{
							// Bet applies only if nobody had a positive bet in the state or the
							// street changed, and no earlier active player faces this one with an
							// unacted bet.
							playerFrame.LastActionOnStreetType = (handState.Street != handFrame.StreetFrame.Street || !handState.PlayersStatesSet.EnumeratePlayerStates.Any(x => x.BetAmount.IsGreaterZero(1E-06))) && !IsFacingUnactedBet(handState, handFrame, playerInfoState, playerFrame) ? ActionTypes.Bet : ActionTypes.Raise;
						}
					}
					else if (!playerFrame.LastActionOnStreet.IsKnown)
					{
						if (isStreetChanged)
						{
							if (playerFrame.BetAmount.IsAlmostZero(1E-05))
							{
								// On a new street with nothing wagered, the player has not acted
								// yet.
								playerFrame.LastActionOnStreetType = null;
							}
							else
							{
								playerFrame.LastActionOnStreetType = IsFacingUnactedBet(handState, handFrame, playerInfoState, playerFrame) ? ActionTypes.Raise : ActionTypes.Bet;
							}
						}
						else if (playerFrame.BetAmount.IsAlmostEqual(playerInfoState.BetAmount, 1E-06))
						{
							if (playerInfoState.LastActionOnStreet != null || handFrame.StreetFrame.Street == Streets.Preflop)
							{
								// On preflop the state's action is reused even when it is null.
								playerFrame.LastActionOnStreetType = playerInfoState.LastActionOnStreet;
							}
							else
							{
								// A later player showing a bet implies this player passed with
								// nothing added, so Check. Otherwise the action stays unresolved.
								playerFrame.LastActionOnStreetType = (handState.PlayersStatesSet.EnumeratePlayersToActAfterInRound(playerInfoState.PlayerInfo).Select(x => handFrame.GetPlayerFrame(x.PlayerInfo.SeatNmb)).Any(x => x.BetAmount.IsGreaterZero(1E-06)) ? ActionTypes.Check : null);
							}
						}
						else if (handState.Street == Streets.Preflop)
						{
							// A changed preflop amount equal to the largest blind is a Call unless
							// this player posted that blind. With blinds 1/2, a non-big-blind at 2
							// calls and at 6 raises.
							if (playerFrame.BetAmount.IsAlmostEqual(handFrame.HandInfo.MaxBlindAmount, 1E-06) && !playerFrame.Player.IsPostedBiggestBlind(handFrame.HandInfo))
							{
								playerFrame.LastActionOnStreetType = ActionTypes.Call;
							}
							else
							{
								playerFrame.LastActionOnStreetType = ActionTypes.Raise;
							}
						}
						else
						{
							// After preflop, a positive bet by any active player acting earlier
							// makes a new amount a Raise, otherwise a Bet.
							playerFrame.LastActionOnStreetType = handState.PlayersStatesSet.EnumerateActivePlayersToActBefore(playerInfoState.PlayerInfo).Any(x => x.BetAmount.IsGreaterZero(1E-06)) ? ActionTypes.Raise : ActionTypes.Bet;
						}
					}
					if (playerFrame.LastAction.IsUndefinedAmongBetRaise)
					{
						playerFrame.LastActionType = playerFrame.LastActionOnStreetType;
					}
					else if (!playerFrame.LastAction.IsKnown)
					{
						if (playerFrame.LastActionOnStreetType != null)
						{
							playerFrame.LastActionType = playerFrame.LastActionOnStreetType;
						}
						else
						{
							// With no on-street type to follow, the state's overall last action is
							// adopted and flagged as guessed.
							playerFrame.LastAction = new LiveActionType(playerInfoState.LastAction, isGuessedFromPreviousKnownState: true);
						}
					}
				}
			}
			using (System.Collections.Generic.IEnumerator<PlayerStateLive> enumerator = handState.PlayersStatesSet.EnumeratePlayerStates.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PlayerStateLive stateLive = enumerator.Current;
					// Players missing from the frame return null here and are skipped.
					PlayerFrame playerFrame = handFrame.FindPlayerFrame(stateLive.PlayerInfo.Nickname);
					if (playerFrame != null)
					{
						if (playerFrame.LastAction.IsUndefinedAmongBetRaise || !playerFrame.LastAction.IsKnown)
						{
							playerFrame.LastAction = new LiveActionType(stateLive.LastAction, isGuessedFromPreviousKnownState: true);
						}
						if (playerFrame.LastActionOnStreet.IsUndefinedAmongBetRaise || !playerFrame.LastActionOnStreet.IsKnown)
						{
							playerFrame.LastActionOnStreet = new LiveActionType(stateLive.LastActionOnStreet, isGuessedFromPreviousKnownState: true);
						}
					}
				}
			}
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static bool IsFacingUnactedBet(HandStateLive handStateLive, HandFrame handFrame, PlayerStateLive playerStateLive, PlayerFrame playerFrame)
		{
			// Returns true when an earlier active player, other than this one, shows a positive
			// frame bet while the state records no on-street action for them.
			using (System.Collections.Generic.IEnumerator<PlayerStateLive> enumerator = handStateLive.PlayersStatesSet.EnumerateActivePlayersToActBefore(playerStateLive.PlayerInfo).GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					PlayerFrame earlierPlayerFrame = handFrame.GetPlayerFrame(enumerator.Current.PlayerInfo.Nickname);
					if (earlierPlayerFrame != playerFrame && earlierPlayerFrame.BetAmount.IsGreaterZero(1E-06) && !enumerator.Current.LastActionOnStreet.HasValue)
					{
						return true;
					}
				}
			}
			return false;
		}
    }
}
