/*
 * Builds a hand's running state from its start record, with one empty seat state per starting seat
 * and no folded players.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalriVo {
    public partial class LiveDynamicHandState {
        /// <summary>
        /// Keyed by nickname, one entry for each starting seat.
        /// </summary>
        public Dictionary<string, LiveDynamicSeatState> SeatStates;

        public LiveDynamicHandState(StartHandLive initialState) {
            InitialState = initialState;
            // ToDictionary throws ArgumentException when a nickname repeats.
            SeatStates = initialState.Seats.ToDictionary(x => x.Nickname, x => new LiveDynamicSeatState {
                Nickname = x.Nickname,
                SeatNmb = x.SeatNmb
            });
            FoldedPlayers = new HashSet<string>();
        }
    }
}
