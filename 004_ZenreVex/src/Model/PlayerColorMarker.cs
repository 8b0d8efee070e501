using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// The colour marker set on one player.
    /// </summary>
    [ProtoContract]
    public class PlayerColorMarker
    {
        [ProtoMember(1)]
        public NicknameRoom Player { get; set; }

        [ProtoMember(2)]
        public ColorMarker ColorMarker { get; set; }
    }
}
