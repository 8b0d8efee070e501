using ZenreVex.Poker;

namespace ZenreVex.Common
{
    public static class CurrenciesConvertExtensions
    {
        /// <summary>
        /// The amount in another currency, through the dollar at the configured rates; a currency
        /// worth nothing gives 0.
        /// </summary>
        public static double ConvertCurrencies(this double amount, Currencies from, Currencies to)
        {
            if (from == to)
                return amount;

            double toRate = 1.0.ToDollar(to);
            return toRate == 0 ? 0 : amount.ToDollar(from) / toRate;
        }

        public static float ConvertCurrencies(this float amount, Currencies from, Currencies to)
        {
            return (float)((double)amount).ConvertCurrencies(from, to);
        }

        /// <summary>
        /// The sign written before (or after, for points) an amount.
        /// </summary>
        public static string ToAbbreviation(this Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Points:
                    return "pts";
                case Currencies.Yuan:
                    return "\u00a5";
                default:
                    return "$";
            }
        }
    }
}
