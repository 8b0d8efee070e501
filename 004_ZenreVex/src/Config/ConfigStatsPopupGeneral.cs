using ProtoBuf;

namespace ZenreVex.Config
{
    /// <summary>
    /// When the popups of stat cells open.
    /// </summary>
    [ProtoContract]
    public class ConfigStatsPopupGeneral : global::Common.SingleFileObject<ConfigStatsPopupGeneral>
    {
        public static ConfigStatsPopupGeneral I => _instance ?? (_instance = new ConfigStatsPopupGeneral().Load());
        private static ConfigStatsPopupGeneral _instance;

        /// <summary>
        /// A cell's assigned popup opens on a click rather than on hovering.
        /// </summary>
        [ProtoMember(1)]
        public bool OpenAssignedPopupOnMouseClick;

        /// <summary>
        /// A cell with an assigned popup does not open the stat's own popup.
        /// </summary>
        [ProtoMember(2)]
        public bool HideDefaultPopupIfAssigned = true;

        [ProtoMember(3)]
        public int HudHoverDelayMs = 300;

        [ProtoMember(4)]
        public int PopupHoverDelayMs = 150;

        /// <summary>
        /// How long the mouse rests on a cell before its popup opens, in milliseconds.
        /// </summary>
        public static int HoverDelay(bool isHud)
        {
            return isHud ? I.HudHoverDelayMs : I.PopupHoverDelayMs;
        }
    }
}
