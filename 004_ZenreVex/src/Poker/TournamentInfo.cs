namespace ZenreVex.Poker
{
    /// <summary>
    /// The tournament a hand belongs to. BuyIn is the whole price paid, rake and bounty included.
    /// </summary>
    public class TournamentInfo
    {
        public long TournamentId;
        public Currencies Currency;
        /// <summary>
        /// Null when the buy-in is not known.
        /// </summary>
        public double? BuyIn;
        public double Rake;
        public double? Bounty;
        public double RebuyAmount;
        public bool IsShootout;
        public int TableSize;
        public Rooms Room;
        public bool? IsMtt;
        public bool IsDoubleOrNothing;
        public bool IsLimit;
        public bool IsOmaha;
        public string UniqueTournamentName;

        public bool HasBounty => Bounty.HasValue;

        /// <summary>
        /// The share of the buy-in that goes to the prize pool.
        /// </summary>
        public double BuyInWithoutBounty => (BuyIn ?? 0) - Rake - (Bounty ?? 0);

        /// <summary>
        /// The price paid with the rake, which BuyIn already is.
        /// </summary>
        public double BuyInWithRake => BuyIn ?? 0;

        public double BuyInRelevantCurrency => (BuyIn ?? 0).ToDollar(Currency, CurrenciesExtensions.LicenceYuanToUSDRatio);
    }
}
