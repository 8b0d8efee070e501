/*
 * Holds per-street masks of hand values and board textures. Protobuf stores the
 * HandStrengthCardCell subtype under tag 100, in a nested message, so its field 1 doesn't clash
 * with field 1 here.
 */
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A player's hand values and the board textures, per street (HandValueEvaluator,
    /// BoardToMaskConverter).
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(HandStrengthCardCell))]
    public class HandHsMask
    {
        [ProtoMember(1)]
        public HandValues FlopHandValueMask { get; set; }
        [ProtoMember(2)]
        public HandValues TurnHandValueMask { get; set; }
        [ProtoMember(3)]
        public HandValues RiverHandValueMask { get; set; }

        [ProtoMember(4)]
        public FlopBoard FlopBoardMask { get; set; }
        [ProtoMember(5)]
        public TurnBoard TurnBoardMask { get; set; }
        [ProtoMember(6)]
        public RiverBoard RiverBoardMask { get; set; }
    }
}
