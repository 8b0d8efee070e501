namespace ZenreVex.Poker
{
    /// <summary>
    /// The tournament a hand belongs to. BuyIn is the whole price paid, rake and bounty included.
    /// </summary>
    public class TournamentInfo
    {
        public long TournamentId;
        public Currencies Currency;
        public double BuyIn;
        public double Rake;
        public double? Bounty;
        public bool IsShootout;
        public int TableSize;

        public bool HasBounty => Bounty.HasValue;

        /// <summary>
        /// The share of the buy-in that goes to the prize pool.
        /// </summary>
        public double BuyInWithoutBounty => BuyIn - Rake - (Bounty ?? 0);

        /// <summary>
        /// The price paid with the rake, which BuyIn already is.
        /// </summary>
        public double BuyInWithRake => BuyIn;

        public double BuyInRelevantCurrency => BuyIn.ToDollar(Currency, CurrenciesExtensions.LicenceYuanToUSDRatio);
    }
}
