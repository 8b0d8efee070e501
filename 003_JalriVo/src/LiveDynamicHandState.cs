/*
 * Tracks a live hand street by street: each seat's last action and bet, the folded nicknames and
 * the seat that acted last. The action and street handlers update this state, and NextPlayersToAct
 * reads it to list who acts next in table order after the last actor. Seat states are looked up by
 * nickname.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalriVo.Common;

namespace JalriVo {
    public partial class LiveDynamicHandState {
        public StartHandLive InitialState { get; }

        public Street Street;
        public int? LastActedSeatNmbOnStreet;
        public HashSet<string> FoldedPlayers;

        /// <summary>
        /// True once the hand is past preflop, or as soon as any seat has an action recorded on
        /// preflop.
        /// </summary>
        public bool HasAnyAction => 
            Street != Street.Preflop || SeatStates.Values.Any(x => x.LastActionOnStreet.HasValue);

        public bool IsStreetChanged(Street currentStreet) {
            return Street != currentStreet;
        }

        public bool IsLastActionChanged(string nickname, ActionType currentAction, double betAmount) {
            if (SeatStates.TryGetValue(nickname, out LiveDynamicSeatState state)) {
                // A nickname with no seat state counts as changed; otherwise a different action,
                // or a bet outside IsAlmostEqual's tolerance, counts as changed.
                return currentAction != state.LastActionOnStreet || !state.BetAmount.IsAlmostEqual(betAmount);
            } 

            return true;
        }

        public bool IsPlayerFolded(string nickname) => FoldedPlayers.Contains(nickname);

        public int GetSeatNmb(string nickname) {
            var player = InitialState.Seats.FirstOrDefault(x => x.Nickname == nickname);
            if (player == null) {
                throw new InvalidOperationException($"Player with nickname \"{nickname}\" not found.");
            }

            return player.SeatNmb;
        }

        public IEnumerable<string> NextPlayersToAct() => 
            NextPlayersToAct(LastActedSeatNmbOnStreet, 
                SeatStates.Values.Where(x => {
                    // Folded players drop out, except the one who acted last, so that seat can
                    // still anchor where the rotation resumes.
                    if (IsPlayerFolded(x.Nickname)) {
                        return x.SeatNmb == LastActedSeatNmbOnStreet;
                    }

                    return true;
                }).ToList(), Street, InitialState.GetDealerSeatNmb(), InitialState.GetBigBlindSeatNmb(), InitialState.TableSize,
            InitialState.HasStraddle, InitialState.HasStraddle ? InitialState.GetStraddlePoster().SeatNmb : 0);


        public static IEnumerable<string> NextPlayersToAct(int? lastActedSeatNmb, List<LiveDynamicSeatState> seatStates,
            Street street, int dealerSeatNmb, int bbSeatNmb, int tableSize, bool hasStraddle, int straddleSeatNmb) {

            // Sorts the passed list in place. Preflop the reference seat is the straddle poster,
            // or the big blind without a straddle; later streets use the dealer. For example, big
            // blind 3 on six seats orders 4,5,6,1,2,3.
            seatStates.Sort(new DynamicSeatSorterByDistance(street == Street.Preflop ? hasStraddle ? straddleSeatNmb : bbSeatNmb :
                    dealerSeatNmb, tableSize));


            // The last actor's index, or -1 when nobody has acted on this street, is the start
            // point passed to RoundEnumerateNext.
            foreach (LiveDynamicSeatState pl in seatStates.RoundEnumerateNext(
                                                         lastActedSeatNmb.HasValue ? 
                                                             seatStates.IndexOf(x => x.SeatNmb == lastActedSeatNmb.Value) :
                                                             -1)) {
                yield return pl.Nickname;
            }
        }

        public void HandlePlayersFold(string nickname) {
            FoldedPlayers.Add(nickname);
        }

        public void HandleStreetChanged(Street newStreet) {
            // Bets, last actions and the last actor are cleared for the new street, but
            // FoldedPlayers is kept, so folds carry over.
            Street = newStreet; 
            foreach (LiveDynamicSeatState player in SeatStates.Values) {
                player.BetAmount = 0;
                player.LastActionOnStreet = null;
            }

            LastActedSeatNmbOnStreet = null;
        }

        public void HandlePlayersActionChanged(string nickname, ActionType action, double betAmount, int seatNmb) {
            LiveDynamicSeatState player;
            // Unknown nicknames throw; the seat number in the message is the argument passed in,
            // not one that was looked up.
            if (!SeatStates.TryGetValue(nickname, out player)) {
                throw new InvalidOperationException($"LiveDynamicSeatState #{seatNmb} not found in LiveDynamicHandState");
            }

            player.LastActionOnStreet = action;
            player.BetAmount = betAmount;
            player.SeatNmb = seatNmb;
            player.Nickname = nickname;

            // Recording the actor moves the start point of the next NextPlayersToAct rotation.
            LastActedSeatNmbOnStreet = seatNmb;

            if (action == ActionType.Fold) {
                HandlePlayersFold(nickname);
            } 
        }

        public void UpdateHero(int herosSeatNmb, string herosCards) {            
            var hero = InitialState.GetPlayer(herosSeatNmb);
            hero.IsHero = true;
            hero.PocketCards = herosCards;
        }
    }
}
