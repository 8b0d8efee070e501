/*
 * Turns the stream of game-room state messages for one poker hand into a sequence of HandFrame
 * snapshots. The constructor builds a preflop initial frame from the first state. Every later
 * state goes through HandleStateChange, which first refines the initial frame's straddle, blind
 * and dealer marks and hero. It then either reports the initial frame once it is complete, or
 * clones the last frame's street state and applies the new actions, stacks, winnings and pocket
 * cards. Each produced frame is appended, so LastFrame is the base for the next state. The
 * received states are kept as a history, which the setup updates and IsAnyPayerJoined consult.
 */
using Common;
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Common;
using ZenreVex.Live;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.PokerMaster
{
	/// <summary>
	/// One instance follows a single hand, identified by the game number taken from its first
	/// state.
	/// </summary>
	public class SCStateToHandFrameConverter
	{
		/// <summary>
		/// Frame built by the constructor; later setup states keep mutating it in place, and it
		/// stays first in _frames.
		/// </summary>
		private readonly HandFrame _initialFrame;
		/// <summary>
		/// New players already judged not to be new joiners, so later calls to IsAnyPayerJoined
		/// skip them.
		/// </summary>
		private List<String> _joinedPlayerNicknames;
		/// <summary>
		/// Every frame produced so far, oldest first; it starts with the initial frame, so it is
		/// never empty after construction.
		/// </summary>
		private readonly List<HandFrame> _frames;
		/// <summary>
		/// States passed to HandleStateChange, in order; a state is added only after the
		/// initial-frame updates have run for it.
		/// </summary>
		private List<SCGameRoomStateChange> _scStates;

		/// <summary>
		/// Takes the seats of the hand from the first state seen; a seat's number is its place in the
		/// state's list, from 1. The initial frame is the first frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SCStateToHandFrameConverter(SCGameRoomStateChange scState) {
			var playerFramesSet = new PlayerFramesSet();
			var players = scState.HandStateInfo.PlayerHandStateInfos;
			// The loop index is kept even for empty seats, so seat numbers match list positions,
			// e.g. a player at index 2 gets seat 3 whether or not earlier seats are empty.
			for (int i = 0; i < players.Count; i++) {
				if (players[i].IsEmpty) {
					continue;
				}
				var playerFrame = players[i].ExtractInitialPlayerFrame(scState);
				playerFrame.Player.SeatNmb = i + 1;
				playerFramesSet.PlayerFrames.Add(playerFrame);
			}

			_initialFrame = new HandFrame {
				HandInfo = scState.ExtractHandInfo(),
				StreetFrame = new StreetFrame { Street = Streets.Preflop, PlayerFramesSet = playerFramesSet }
			};
			_joinedPlayerNicknames = new List<String>();
			_frames = new List<HandFrame> { _initialFrame };
			_scStates = new List<SCGameRoomStateChange>();
		}

		#region Public Properties
		/// <summary>
		/// Indicates whether the specified SCGameRoomStateChange is of the same hand as this converter is dedicated to.
		/// </summary>
		/// <returns><c>True</c> if that specified SCGameRoomStateChange is of the same hand as this converter is dedicated to, 
		/// <c>False</c> otherwise.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Boolean IsSameHand(SCGameRoomStateChange scState) {
			// Only the game number decides; a state from another hand means a new converter is
			// needed.
			return scState.GameNumber == _initialFrame.HandInfo.GameNumber;
		}

		/// <summary>
		/// Holds the last shown frame.
		/// </summary>
		/// <returns>The <c>HandFrame</c> last shown.</returns>
		public HandFrame LastFrame { [MethodImpl(MethodImplOptions.NoInlining)] get {
			if (_frames.Count > 0) {
				return _frames[_frames.Count - 1];
			} else {
				return null;
			}} }
		#endregion Public Properties

		#region Public Methods
		/// <summary>
		/// All three steps write into the initial frame, even when called for a state that is not
		/// an initial one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateInitialFrame(SCGameRoomStateChange scState) {
			_DetermineBlindsSizes(scState);
			_PopulateInitialPlayersPlaces(scState);
			_DetermineHero(scState);
		}

		/// <summary>
		/// Converts a SCGameRoomStateChange message into a HandFrame object and returns it.
		/// </summary>
		/// <param name="scState">The state change message to convert.</param>
		/// <returns>A converted HandFrame if any; <c>Null</c> if that SCGameRoomStateChange is an initial state and the initial frame isn't complete yet.</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HandFrame HandleStateChange(SCGameRoomStateChange scState) {
			var handState = scState.HandStateInfo;

			// Runs before the state is recorded, so the history checks inside these updates see
			// only earlier states.
			UpdateInitialFrame(scState);

			_scStates.Add(scState);

			if (scState.HandStateInfo.HandState.IsInitialState()) {
				// An initial state yields the initial frame only once dealer, blinds, any straddle
				// and antes are all accounted for; until then the caller gets null.
				if (_DetermineCompleteness()) {
					return _initialFrame;
				} else {
					return null;
				}
			}

			// A non-initial state clones the street state of the last frame, the initial frame
			// before any other.
			var currentFrame = new HandFrame {
				HandInfo = _initialFrame.HandInfo,
				StreetFrame = LastFrame.StreetFrame.Clone()
			};

			// Both end-of-hand variants mark the frame as the hand's final one.
			currentFrame.IsCompleted = scState.HandStateInfo.HandState == HandStates.EndOfHand ||
					scState.HandStateInfo.HandState == HandStates.EndOfHandNoCards;

			JalriVo.Street? actualStreet = handState.Street;

			// When the message carries no street, the cloned frame's street is kept.
			if (actualStreet == null) {
				actualStreet = currentFrame.StreetFrame.Street.ToStreet();
			}

			if (actualStreet != null) {
				// On a street change each player's per-street action and bet are cleared, so the
				// new street starts from zero.
				if (currentFrame.StreetFrame.Street != actualStreet.Value.ToStreets()) {
					// Reset last action for prevous street:
					currentFrame.PlayerFrames.ForEach(x => {
						x.LastActionOnStreet = new LiveActionType(null, false);
						x.BetAmount = 0;
					});
				}

				currentFrame.StreetFrame.Street = actualStreet.Value.ToStreets();
				currentFrame.StreetFrame.Board = handState.Board;

				// Copied to a list because RemovePlayer changes the frame's players during the
				// loop.
				foreach (var player in currentFrame.EnumeratePlayersAfterDealer.ToList()) {
					PMPlayerHandStateInfo pmInfo = handState.FindPlayer(player.Player.Nickname);

					LiveActionType actionType;

					if (pmInfo == null) {
						// A player missing from the state is treated as never having joined if
						// their stack is still above the initial stack minus the ante (1e-05
						// tolerance). Otherwise they are folded. With a stack of 100 and an ante
						// of 1, a stack of 100 removes the player, and 99 folds them.
						if ((player.Player.InitialStacksize - currentFrame.HandInfo.Ante).IsLess(player.Stacksize, 1e-05)) {
							// If the player's stacksize is greater than the initial size without ante,
							// then the player hasn't joined this hand:
							currentFrame.RemovePlayer(player.Player);
							continue;
						} else {
							// The street action is set to fold only when the fold is new; a player
							// who folded earlier keeps their earlier street action.
							if (!player.LastAction.IsKnown || player.LastAction.ActionType != ActionTypes.Fold) {
								// also player hasn't explicitly fold:
								player.LastActionOnStreet = new LiveActionType(ActionTypes.Fold, false);
							}

							player.LastAction = new LiveActionType(ActionTypes.Fold, false);

							continue;
						}
					} else {
						actionType = pmInfo.ExtractLiveActionType();

						// Outside preflop a reported raise becomes a bet-or-raise of unknown
						// amount.
						if (currentFrame.StreetFrame.Street != Streets.Preflop &&
							actionType.ActionType == ActionTypes.Raise) {
							// After preflop a raise is substituted by "undefined amount of bet\raise" :
							actionType = new LiveActionType { IsUndefinedAmongBetRaise = true };
						}
					}

					// Folded players keep their fold, stack and bet; the state's values for them
					// are ignored.
					if (player.LastAction.IsFold) {
						continue;
					}

					player.LastActionOnStreet = actionType;
					player.Stacksize = pmInfo.LRemainStacks;
					player.BetAmount = pmInfo.BetAmount;

					// A known but empty action updates the street action, stack and bet but leaves
					// LastAction at the last real action.
					if (player.LastActionOnStreet.IsKnown && player.LastActionOnStreet.IsNull) {
						continue;
					}

					player.LastAction = player.LastActionOnStreet;
				}
			}

			if (handState.StGameResultInfo != null) {
				// Separate processing for end of hand :

				var winValues = new Dictionary<String, Double>();
				// Winnings are summed per nickname over distinct pots only. If one player wins 50
				// in the main pot and 30 in a side pot, PotWon is 80. A pot entry that duplicates
				// an earlier one is not counted again.
				var uniquePotResults = new List<GamePotResultInfo>();
				var potResultInfos = handState.StGameResultInfo.StGamePotResultInfo;

				// There can be several pots, so we need to merge the same winners :
				for (int i = 0; i < potResultInfos.Length; i++) {
					var potResultInfo = potResultInfos[i];

					bool hasEmergedBefore = uniquePotResults.Any(x => x.IsDuplicate(potResultInfo));

					if (!hasEmergedBefore) {
						uniquePotResults.Add(potResultInfo);

						for (int j = 0; j < potResultInfo.StUserWiner.Length; j++) {
							var winner = potResultInfo.StUserWiner[j];

							// Winner and amount are paired by position, so LUserPots[j] belongs to
							// StUserWiner[j].
							long pot = potResultInfo.LUserPots[j];

							if (pot > 0) {
								var player = currentFrame.GetPlayerFrame(winner.Nickname);
								winValues.AddOrIncrement(player.Player.Nickname, pot);
							}
						}
					}
				}

				// Only positive totals are written; other players keep the PotWon carried over in
				// the clone.
				foreach (var winValue in winValues.Where(x => x.Value > 0)) {
					currentFrame.GetPlayerFrame(winValue.Key).PotWon = winValue.Value;
				}
			}

			// Pocket cards:

			foreach (var player in currentFrame.PlayerFrames) {
				var handInfo = handState.FindPlayer(player.Player.Nickname);

				// Players without a card string keep whatever cards the cloned frame already had.
				if (handInfo == null || String.IsNullOrWhiteSpace(handInfo.PoketCards)) {
					continue;
				}

				player.PocketCards = handInfo.PoketCards.TryParsePocketCards();
			}

			// Stored so that the next state builds on this frame through LastFrame.
			_frames.Add(currentFrame);

			return currentFrame;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Boolean IsAnyPayerJoined(SCGameRoomStateChange scState) {
			// Candidates are players in the state whose nickname is not in the initial frame.
			List<PMPlayerHandStateInfo> joinedPlayers = scState.HandStateInfo.PlayerHandStateInfosNotEmpty.Where(_IsNewPlayer).ToList();

			if (joinedPlayers.Count == 0) {
				return false;
			}

			var hands = joinedPlayers.ToList();
			foreach (var hand in hands) {
				// A player judged earlier as not newly joined is dropped without further checks.
				if (_joinedPlayerNicknames.Contains(hand.Nickname)) {
					joinedPlayers.Remove(hand);
					continue;
				}

				// With no earlier state, the first remaining candidate is reported as joined at
				// once, and later candidates are not examined.
				var lastScState = _scStates.LastOrDefault();
				if (lastScState == null) {
					return true;
				}

				// The previous state is read at the same seat position as the candidate in the
				// current state.
				var index = scState.HandStateInfo.PlayerHandStateInfos.IndexOf(hand);
				var prevPlayer = lastScState.HandStateInfo.PlayerHandStateInfos.ElementAt(index);
				if (prevPlayer == null) {
					return true;
				}

				var lastAction = prevPlayer.LastAction;
				// The candidate stays as joined only if nobody had acted in the previous state and
				// every recorded state comes before any investments. Otherwise they are removed
				// and remembered.
				if (lastAction == null && !lastScState.HandStateInfo.PlayerHandStateInfosNotEmpty.Any(x => x.LastAction != null)) {
					if (!_scStates.Any(x => !x.HandStateInfo.HandState.PreceedsAnyInvestments())) {
						continue;
					}
				}

				joinedPlayers.Remove(hand);
				_joinedPlayerNicknames.Add(hand.Nickname);
			}

			// True when at least one candidate passed the checks above.
			return joinedPlayers.Count > 0;
		}
		#endregion Public Methods

		#region Private Methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _DetermineHero(SCGameRoomStateChange initialScState) {
			// If the hero is found by this state's Uuid, the current hero setting stands.
			if (initialScState.HandStateInfo.FindHero(initialScState.Uuid) != null) {
				return;
			}

			// The hero is cleared only while no GameStart or SetPosition state has been recorded;
			// after that the hero setting is fixed.
			if (!_initialFrame.HandInfo.HasHero || _scStates.Any(x => x.HandStateInfo.HandState == HandStates.GameStart || x.HandStateInfo.HandState == HandStates.SetPosition)) {
				return;
			}

			_initialFrame.HandInfo.HasHero = false;
			_initialFrame.HandInfo.Heroname = null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void _DetermineBlindsSizes(SCGameRoomStateChange initialScState) {
			Boolean hasStraddle = initialScState.HandStateInfo.HasStraddle;

			// Straddle is adjusted only when this state disagrees with the initial frame and no
			// GameStart or SetPosition state has been recorded yet.
			if (hasStraddle == _initialFrame.HandInfo.HasStraddle ||
				_scStates.Any(x => x.HandStateInfo.HandState == HandStates.GameStart ||
				x.HandStateInfo.HandState == HandStates.SetPosition)) {
				return;
			}

			// Either the straddle is cleared, or it is copied from the state's table info.
			if (_initialFrame.HandInfo.HasStraddle && !hasStraddle) {
				_initialFrame.HandInfo.Straddle = 0.0;

				return;
			}

			if (!_initialFrame.HandInfo.HasStraddle && hasStraddle) {
				_initialFrame.HandInfo.Straddle = initialScState.HandStateInfo.TableInfo.Straddle;

				return;
			}
		}

		/// <summary>
		/// The dealer, blind and straddle marks are only ever set, never cleared, so marks from
		/// earlier states persist.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean _PopulateInitialPlayersPlaces(SCGameRoomStateChange initialScState) {
			Boolean Result = true;

			PMPlayerHandStateInfo dealer = initialScState.HandStateInfo.PlayerHandStateInfos.FirstOrDefault(x => x.IsDealer);

			if (dealer == null) {
				Result = false;
			} else {
				_initialFrame.GetPlayerFrame(dealer.Nickname).Player.IsDealer = true;
			}

			PMPlayerHandStateInfo bb = initialScState.FindBigBlindPlayer();

			if (bb != null) {
				_initialFrame.GetPlayerFrame(bb.Nickname).Player.PostedBigBlind = true;
			} else {
				Result = false;
			}

			PMPlayerHandStateInfo sb = initialScState.FindSmallBlindPlayer();

			if (sb != null) {
				_initialFrame.GetPlayerFrame(sb.Nickname).Player.PostedSmallBlind = true;
			} else {
				Result = false;
			}

			if (initialScState.HandStateInfo.HasStraddle) {
				var straddlePlayer = initialScState.FindStraddlePlayer();

				if (straddlePlayer != null) {
					_initialFrame.GetPlayerFrame(straddlePlayer.Nickname).Player.PostedStraddle = true;
				} else {
					Result = false;
				}
			}

			// False when any role this state should name could not be found.
			return Result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean _DetermineCompleteness() {
			// Dealer, both blinds and, if there is a straddle, the straddler must all be marked.
			if (_initialFrame.Dealer == null ||
				_initialFrame.PlayerFrames.Any(x => x.Player.PostedBigBlind) == false ||
				_initialFrame.PlayerFrames.Any(x => x.Player.PostedSmallBlind) == false ||
				_initialFrame.HandInfo.HasStraddle &&
				_initialFrame.PlayerFrames.Any(x => x.Player.PostedStraddle) == false)
				return false;

			if (_initialFrame.StreetFrame?.PlayerFramesSet == null) {
				return false;
			}

			// With an ante, every player's stack must already show it deducted. With an initial
			// stack of 200 and an ante of 2, a stack of 198 passes and 200 does not.
			if (_initialFrame.HandInfo.HasAnte) {
				return _initialFrame.PlayerFrames.All(_IsAllIn);
			} else {
				return true;
			}
		}

		/// <summary>
		/// True when the stack is at or below the initial stack minus the ante, within 1e-05.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean _IsAllIn(PlayerFrame x) => x.Stacksize
			.IsLessOrEqual(x.Player.InitialStacksize - _initialFrame.HandInfo.Ante, 1e-05);

		/// <summary>
		/// Matches by nickname against the initial frame only, so players removed from later frames
		/// still count as known.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Boolean _IsNewPlayer(PMPlayerHandStateInfo x) => !_initialFrame.PlayerFrames.Any(y => y.Player.Nickname == x.Nickname);

		#endregion Private Methods
	}
}
