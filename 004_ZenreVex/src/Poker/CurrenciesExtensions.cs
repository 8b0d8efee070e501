using ZenreVex.Config;

namespace ZenreVex.Poker
{
    public static class CurrenciesExtensions
    {
        /// <summary>
        /// The yuan rate that stakes are compared at with the licence's limits; no setting moves it.
        /// </summary>
        public const double LicenceYuanToUSDRatio = 0.14;

        /// <summary>
        /// The amount in dollars at the given yuan rate, else at the configured rates; play-money
        /// points are worth nothing.
        /// </summary>
        public static double ToDollar(this double amount, Currencies currency, double? yuanToUSDRatio = null)
        {
            switch (currency)
            {
                case Currencies.Points:
                    return 0;
                case Currencies.Yuan:
                    return amount * (yuanToUSDRatio ?? ConfigCurrencies.I.YuanToUSDRatio);
                default:
                    return amount;
            }
        }
    }
}
