/*
 * A seat's running state in a hand: last street action and bet.
 */
namespace JalriVo {
    public class LiveDynamicSeatState {
        public string Nickname;
        public int SeatNmb;
        public ActionType? LastActionOnStreet;
        public double BetAmount;
    }
}
