using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// Exchange rates to the dollar.
    /// </summary>
    [ProtoContract]
    public class ConfigCurrencies : global::Common.SingleFileObject<ConfigCurrencies>
    {
        public static ConfigCurrencies I => _instance ?? (_instance = new ConfigCurrencies().Load());
        private static ConfigCurrencies _instance;

        [ProtoMember(1)]
        public double YuanToUSDRatio = 0.14;

        [ProtoMember(2)]
        public double EuroToUsdRatio = 1.1;

        [ProtoMember(3)]
        public double PountToUsdRatio = 1.3;

        [ProtoMember(4)]
        public double RupeeToUsdRatio = 0.014;

        /// <summary>
        /// The currency that winnings are shown in.
        /// </summary>
        [ProtoMember(5)]
        public Poker.Currencies MainCurrency = Poker.Currencies.Dollar;
    }
}
