using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// How stat values are shown in the popups.
    /// </summary>
    [ProtoContract]
    public class ConfigPopupDataView : global::Common.SingleFileObject<ConfigPopupDataView>
    {
        /// <summary>
        /// Loaded from its file on first access and then shared.
        /// </summary>
        public static ConfigPopupDataView I => _instance ?? (_instance = new ConfigPopupDataView().Load());
        private static ConfigPopupDataView _instance;

        /// <summary>
        /// The ProtoMember numbers identify the fields in the saved file and must stay fixed.
        /// </summary>
        [ProtoMember(1)]
        public bool ShowAutoVsHero = true;

        [ProtoMember(2)]
        public int MinOppsToShowAutoVsHero = 5;

        [ProtoMember(3)]
        public int MinOppsToSubstituteByAutoVsHero = 30;
    }
}
