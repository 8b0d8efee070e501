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

        /// <summary>
        /// The currency winnings are shown in.
        /// </summary>
        [ProtoMember(2)]
        public Poker.Currencies MainCurrency;
    }
}
