using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How stat values are shown in the HUD.
    /// </summary>
    [ProtoContract]
    public class ConfigHudDataView : global::Common.SingleFileObject<ConfigHudDataView>
    {
        public static ConfigHudDataView I => _instance ?? (_instance = new ConfigHudDataView().Load());
        private static ConfigHudDataView _instance;

        [ProtoMember(1)]
        public bool ShowOpportunities = true;

        /// <summary>
        /// A stat's value against the hero is shown beside (or instead of) its value.
        /// </summary>
        [ProtoMember(2)]
        public bool ShowAutoVsHero = true;

        [ProtoMember(3)]
        public int MinOppsToShowAutoVsHero = 5;

        [ProtoMember(4)]
        public int MinOppsToSubstituteByAutoVsHero = 30;

        /// <summary>
        /// One-digit values get a leading zero, so that the HUD's columns keep their width.
        /// </summary>
        [ProtoMember(5)]
        public bool AddPrecedingZero;
    }
}
