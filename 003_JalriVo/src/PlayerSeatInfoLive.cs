namespace JalriVo {
    /// <summary>
    /// One seat at the start of a hand; PocketCards holds two characters per card.
    /// </summary>
    public class PlayerSeatInfoLive {
        public int SeatNmb;
        public string Nickname;
        public double Stacksize;
        public bool IsDealer;
        public bool PostedSmallBlind;
        public bool PostedBigBlind;
        public bool PostedSmallBlindOutOfQueue;
        public bool PostedBigBlindOutOfQueue;
        public bool PostedStraddle;
        public bool IsHero;
        public string PocketCards;

        public PlayerSeatInfoLive Clone() => (PlayerSeatInfoLive) MemberwiseClone();
    }
}
