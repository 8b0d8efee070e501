/*
 * One seat's shown cards, as an entry of the live stream.
 */
namespace JalriVo {
    public class ShowedCardsLive : ILiveAction {
        public int SeatNmb;
        public string PoketCards;

        /// <summary>
        /// Seat 3 showing AhKd prints "Seat 3: [AhKd]".
        /// </summary>
        public override string ToString() => $"Seat {SeatNmb}: [{PoketCards}]";

        public ILiveAction Clone() => new ShowedCardsLive {
            SeatNmb = SeatNmb,
            PoketCards = PoketCards
        };
    }
}
