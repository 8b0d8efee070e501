namespace ZenreVex.Poker
{
    public static class CurrenciesExtensions
    {
        /// <summary>
        /// Yuan per dollar, for comparing Yuan stakes with dollar limits.
        /// </summary>
        private const double YuanPerDollar = 7.0;

        /// <summary>
        /// The amount in dollars; play-money points are worth nothing.
        /// </summary>
        public static double ToDollar(this double amount, Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Points:
                    return 0;
                case Currencies.Yuan:
                    return amount / YuanPerDollar;
                default:
                    return amount;
            }
        }
    }
}
