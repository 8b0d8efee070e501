/*
 * Records the table, stakes and seats of a hand at its start and checks that they are complete.
 * Lookups by nickname, seat number or role flag take the first matching seat in list order, so a
 * flag set on two seats yields the earlier one. Verify runs its checks in a fixed order and throws
 * on the first failure, and Clone gives the copy its own seat objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalriVo {
    /// <summary>
    /// The table, blinds and seats of a hand as it starts. Find* return null for a missing seat,
    /// Get* throw.
    /// </summary>
    public class StartHandLive : IVerifiableLiveAction {
        public DateTime Date;
        public long GameNumber;
        public string TableName;
        public int TableSize;
        public bool IsOmaha;
        public double SBAmount;
        public double BBAmount;
        public double Ante;
        public double Straddle;
        public List<PlayerSeatInfoLive> Seats = new List<PlayerSeatInfoLive>();

        /// <summary>
        /// Only a positive amount counts as a straddle; 0 means none.
        /// </summary>
        public bool HasStraddle => Straddle > 0.0;

        /// <summary>
        /// A straddle poster is needed only when HasStraddle; without a straddle the dealer and
        /// both blinds suffice.
        /// </summary>
        public bool IsDealerAndBlindsDetermined =>
            FindDealer() != null && FindBigBlind() != null && FindSmallBlind() != null && (!HasStraddle || FindStraddlePoster() != null);

        public PlayerSeatInfoLive FindPlayer(string nickname) => Seats.FirstOrDefault(x => x.Nickname == nickname);

        public PlayerSeatInfoLive FindDealer() => Seats.FirstOrDefault(x => x.IsDealer);

        public PlayerSeatInfoLive FindSmallBlind() => Seats.FirstOrDefault(x => x.PostedSmallBlind);

        public PlayerSeatInfoLive FindBigBlind() => Seats.FirstOrDefault(x => x.PostedBigBlind);

        public PlayerSeatInfoLive FindStraddlePoster() => Seats.FirstOrDefault(x => x.PostedStraddle);

        /// <summary>
        /// Nicknames are compared with string ==, so the match is exact and case-sensitive.
        /// </summary>
        public PlayerSeatInfoLive GetPlayer(string nickname) =>
            FindPlayer(nickname) ?? throw new InvalidOperationException($"Player with nickname \"{nickname}\" not found.");

        public PlayerSeatInfoLive GetPlayer(int seatNmb) =>
            Seats.FirstOrDefault(x => x.SeatNmb == seatNmb) ?? throw new InvalidOperationException($"Player on seat #{seatNmb} not found.");

        public string GetNickname(int seatNmb) => GetPlayer(seatNmb).Nickname;

        public PlayerSeatInfoLive GetSmallBlind() => FindSmallBlind() ?? throw new InvalidOperationException("Small blind not found.");

        public PlayerSeatInfoLive GetBigBlind() => FindBigBlind() ?? throw new InvalidOperationException("Big blind not found.");

        public PlayerSeatInfoLive GetStraddlePoster() => FindStraddlePoster() ?? throw new InvalidOperationException("Straddle poster not found.");

        public int GetDealerSeatNmb() => (FindDealer() ?? throw new InvalidOperationException("Dealer not found.")).SeatNmb;

        public int GetBigBlindSeatNmb() => GetBigBlind().SeatNmb;

        /// <summary>
        /// Needs two seats or more, each with a nickname and a seat number within the table, none
        /// of them twice, blinds above zero and the dealer and blinds marked.
        /// </summary>
        public void Verify() {
            // A null seat list is caught here, before the loops below touch it.
            if (Seats == null || Seats.Count < 2) {
                throw new InvalidOperationException($"Hand #{GameNumber} should have two seats or more");
            }

            foreach (var seat in Seats) {
                // Seat numbers start at 1: at a 6-max table, seats 1 to 6 pass and 0 or 7 fail.
                if (seat.SeatNmb <= 0 || seat.SeatNmb > TableSize || string.IsNullOrEmpty(seat.Nickname)) {
                    throw new InvalidOperationException($"Invalid seat #{seat.SeatNmb} \"{seat.Nickname}\" at a {TableSize}-max table");
                }
            }

            // A repeat shows as a Distinct count below Seats.Count, e.g. seats 1, 2, 2 give 2
            // distinct of 3.
            if (Seats.Select(x => x.SeatNmb).Distinct().Count() != Seats.Count || Seats.Select(x => x.Nickname).Distinct().Count() != Seats.Count) {
                throw new InvalidOperationException($"Hand #{GameNumber} has a seat or a nickname twice");
            }

            // Ante and Straddle are not checked; only both blinds must be positive.
            if (SBAmount <= 0.0 || BBAmount <= 0.0) {
                throw new InvalidOperationException($"Invalid blinds {SBAmount}/{BBAmount}");
            }

            // Runs last, so this message appears only once the seats themselves are well formed.
            if (!IsDealerAndBlindsDetermined) {
                throw new InvalidOperationException($"Dealer and blinds of hand #{GameNumber} are not determined");
            }
        }

        public ILiveAction Clone() {
            // MemberwiseClone alone would share the Seats list; cloning each seat below keeps the
            // copy's seats separate.
            var clone = (StartHandLive) MemberwiseClone();
            clone.Seats = Seats.Select(x => x.Clone()).ToList();
            return clone;
        }
    }
}
