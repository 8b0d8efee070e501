/*
 * Describes the board for a street and checks that its length fits that street: blank on preflop,
 * 6 characters on flop, 8 on turn and 10 on river, which is two characters per card.
 */
using System;

namespace JalriVo {
    public class DealLive : IVerifiableLiveAction {
        public Street Street;
        public string Board;
        private readonly long gameNumber;

        public string FlopBoard => Board.Substring(0, 6);

        public string TurnBoard => Board.Substring(0, 8);

        /// <summary>
        /// On the flop all six characters are the street's cards; on later streets only the last
        /// two are, e.g. a 10-character river board yields characters 8 and 9.
        /// </summary>
        public string StreetCards => Street == Street.Flop ? Board : Board.Substring(Board.Length - 2, 2);

        public long GameNumber => this.gameNumber; 

        public void Verify() {
            switch (Street) {
                case Street.Preflop:
                    if (!string.IsNullOrWhiteSpace(Board)) {
                        throw new InvalidOperationException("Board on preflop should be null");
                    }
                    break;
                case Street.Flop:
                    // The null-conditional makes a null Board compare unequal to 6, so a missing
                    // board is rejected as well.
                    if (Board?.Length != 6) {
                        throw new InvalidOperationException($"Invalid flop board \"{Board}\"");
                    }
                    break;
                case Street.Turn:
                    if (Board?.Length != 8) {
                        throw new InvalidOperationException($"Invalid turn board \"{Board}\"");
                    }
                    break;
                case Street.River: 
                    if (Board?.Length != 10) {
                        throw new InvalidOperationException($"Invalid river board \"{Board}\"");
                    }
                    break;
            } 
        }

        public override string ToString() => $"{Street}: {Board}";

        public ILiveAction Clone() => new DealLive {
            Street = Street,
            Board = Board
        };
    }
}
