using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The popup and HUD editor's window: which side panels the user collapsed.
    /// </summary>
    [ProtoContract]
    public class ConfigPopupHudEditor : global::Common.SingleFileObject<ConfigPopupHudEditor>
    {
        public static ConfigPopupHudEditor I => _instance ?? (_instance = new ConfigPopupHudEditor().Load());
        private static ConfigPopupHudEditor _instance;

        [ProtoMember(1)]
        public bool IsFiltersPanelCollapsed;

        [ProtoMember(2)]
        public bool IsPropertiesPanelCollapsed;
    }
}
