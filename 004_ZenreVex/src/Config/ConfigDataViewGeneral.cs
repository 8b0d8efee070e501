using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How stat values are shown in the HUD and the popups: small samples and opportunities.
    /// </summary>
    [ProtoContract]
    public class ConfigDataViewGeneral : global::Common.SingleFileObject<ConfigDataViewGeneral>
    {
        public static ConfigDataViewGeneral I => _instance ?? (_instance = new ConfigDataViewGeneral().Load());
        private static ConfigDataViewGeneral _instance;

        /// <summary>
        /// The opacity of a value with fewer opportunities than MaxOppsToEnableStatOpacity.
        /// </summary>
        [ProtoMember(1)]
        public double StatOpacityInCaseOfSmallSample = 0.5;

        [ProtoMember(2)]
        public int MaxOppsToEnableStatOpacity = 10;

        /// <summary>
        /// Opportunities are shown beside a value up to this many.
        /// </summary>
        [ProtoMember(3)]
        public int MaxOppsToShowOpps = 99;

        [ProtoMember(4)]
        public double OppsFontSize = 8;

        [ProtoMember(5)]
        public string OppsForegroundBrush = "#FFB0B0B0";

        /// <summary>
        /// Opportunities are shown in parentheses.
        /// </summary>
        [ProtoMember(6)]
        public bool IsOpportunitiesInScopes;
    }
}
