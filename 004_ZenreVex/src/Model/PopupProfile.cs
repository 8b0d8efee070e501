using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A statistics popup opened from the HUD.
    /// </summary>
    [ProtoContract]
    public class PopupProfile : MultiEntity, IRemovableIfNotPurchased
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
