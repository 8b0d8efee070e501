using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The HUD shown at the tables: its layout is a popup.
    /// </summary>
    [ProtoContract]
    public class HudProfile : MultiEntity, IRemovableIfNotPurchased
    {
        [ProtoMember(1)]
        public Popup Popup { get; set; }

        /// <summary>
        /// Set on profiles of a locked pack that go away when the pack is not purchased.
        /// </summary>
        [ProtoMember(2)]
        public bool ShouldBeRemovedIfNotPurchased { get; set; }
    }
}
