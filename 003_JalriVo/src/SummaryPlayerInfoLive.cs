/*
 * One seat's line in a hand summary; PotWon and ReturnedBet are nullable, so an unset amount
 * differs from zero.
 */
namespace JalriVo {
    public class SummaryPlayerInfoLive {
        public int SeatNmb;
        public double? PotWon;
        public double? ReturnedBet;
        public double AmountWon;
        public string ShownCards;

        public SummaryPlayerInfoLive Clone() => (SummaryPlayerInfoLive) MemberwiseClone();

        /// <summary>
        /// A null amount prints as nothing.
        /// </summary>
        public override string ToString() => $"Seat {SeatNmb}: won {PotWon} returned {ReturnedBet} [{ShownCards}]";
    }
}
