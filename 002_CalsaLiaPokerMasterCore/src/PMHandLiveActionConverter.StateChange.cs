using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JalriVo;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;

namespace CalsaLia.PokerMasterCore
{
    public partial class PMHandLiveActionConverter
    {
        [MethodImpl (MethodImplOptions.NoInlining)]
        public PMHandLiveActionConverter (PokerMasterSessionService sessionService) {
            _sessionService = sessionService;
            _processedMessages = new List<SCGameRoomStateChange>();
        }

        /// <summary>
        /// Hands each message to the handler of its hand state; any other state is a state of the
        /// betting. The entries are collected under the lock and returned as a list.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        public IEnumerable<ILiveAction> HandleStateChange (SCGameRoomStateChange stateChange) {
            lock (_syncRoot) {
                if (Uuid != 0) Verify(stateChange);

                _processedMessages.Add(stateChange);

                var res = new List<ILiveAction>();

                switch (stateChange.HandStateInfo.HandState) {
                    case HandStates.ROOM_GAME_STATE_GameStart:
                        res.Add(HandleGameStart(stateChange));
                        break;
                    case HandStates.ROOM_GAME_STATE_GameWait:
                        res.AddRange(HandleGameWait(stateChange));
                        break;
                    case HandStates.ROOM_GAME_STATE_Ante:
                        res.AddRange(HandleAnte(stateChange));
                        break;
                    case HandStates.ROOM_GAME_STATE_Result:
                        // The last actions and streets come before the pots are summarised.
                        res.AddRange(handleBetting(stateChange));
                        res.AddRange(HandleResult(stateChange.HandStateInfo));
                        break;
                    case HandStates.ROOM_GAME_STATE_SHOWCARD:
                        res.AddRange(HandleShownCards(stateChange.HandStateInfo));
                        break;
                    default:
                        res.AddRange(handleBetting(stateChange));
                        break;
                }

                return res;
            }
        }

        /// <summary>
        /// Deals every street from the last one up to the message's, then takes, in the order the
        /// seats act, each seat whose state or bet changed as its action.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        IEnumerable<ILiveAction> handleBetting (SCGameRoomStateChange stateChange) {
            if (InitialState is null)
                throw new InvalidOperationException($"Can't handle {stateChange.HandStateInfo.HandState} until GameStarted was handled.");

            var handState = stateChange.HandStateInfo;

            while (handState.Street.HasValue && _handState.Street < handState.Street.Value) {
                var street = _handState.Street + 1;
                var boardLength = 4 + 2 * (int) street;
                _handState.HandleStreetChanged(street);

                yield return new DealLive {
                    Street = street,
                    Board = handState.Board?.Length > boardLength ? handState.Board.Substring(0, boardLength) : handState.Board
                };
            }

            foreach (var nickname in _handState.NextPlayersToAct().ToList()) {
                var player = handState.FindPlayer(nickname);
                if (player is null || _handState.IsPlayerFolded(nickname)) continue;

                var state = player.GameState.ToAction();
                if (!state.HasValue || !_handState.IsLastActionChanged(nickname, state.Value, player.BetAmount)) continue;

                var action = toActionLive(nickname, player, state.Value);
                if (action is null) continue;

                _handState.HandlePlayersActionChanged(nickname, state.Value, player.BetAmount, action.SeatNmb);

                yield return action;
            }
        }

        /// <summary>
        /// Chips put in make a call up to the highest bet of the others, and above it a bet, or a
        /// raise when there was one. Null when no chips were added.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        ActionLive toActionLive (string nickname, PMPlayerHandStateInfo player, ActionType state) {
            var action = new ActionLive {
                SeatNmb = _handState.GetSeatNmb(nickname),
                Type = state,
                IsAllin = player.GameState == UserGameStates.AllIn
            };

            if (state == ActionType.Fold || state == ActionType.Check) return action;

            var seatState = _handState.SeatStates[nickname];
            var ownBet = betOnStreet(seatState);
            var maxBet = _handState.SeatStates.Values.Where(x => x != seatState).Select(betOnStreet).DefaultIfEmpty(0.0).Max();

            if (player.BetAmount <= ownBet) return null;

            if (player.BetAmount <= maxBet) {
                action.Type = ActionType.Call;
                action.Amount = player.BetAmount - ownBet;
            } else if (maxBet > 0.0) {
                action.Type = ActionType.Raise;
                action.Amount = player.BetAmount;
                action.RaiseAmountDifference = player.BetAmount - maxBet;
            } else {
                action.Type = ActionType.Bet;
                action.Amount = player.BetAmount - ownBet;
            }

            return action;
        }

        /// <summary>
        /// Until a blind poster acts on preflop, the blind is his bet.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        double betOnStreet (LiveDynamicSeatState seatState) {
            if (_handState.Street != Street.Preflop || seatState.LastActionOnStreet.HasValue) return seatState.BetAmount;

            var seat = InitialState.GetPlayer(seatState.Nickname);
            if (seat.PostedStraddle) return InitialState.Straddle;
            if (seat.PostedBigBlind) return InitialState.BBAmount;
            if (seat.PostedSmallBlind) return InitialState.SBAmount;

            return 0.0;
        }
    }
}
