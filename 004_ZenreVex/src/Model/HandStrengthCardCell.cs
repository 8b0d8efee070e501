using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// One cell of a hand-strength filter: the hand values and board textures it accepts per
    /// street; a zero mask accepts anything on that street.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCardCell : HandHsMask
    {
        [ProtoMember(1)]
        public bool RequiresBoardHit { get; set; }
    }
}
