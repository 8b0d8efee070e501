/*
 * Table settings from protobuf fields 1 to 7, copied by HandStateInfo.ToStartHandLive into each
 * hand's start.
 */
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    [ProtoContract]
    public class TableInfo
    {
        [ProtoMember(1)]
        public long TableId;

        [ProtoMember(2)]
        public PMGameType GameType;

        [ProtoMember(3)]
        public int TableSize;

        [ProtoMember(4)]
        public long SmallBlind;

        [ProtoMember(5)]
        public long BigBlind;

        [ProtoMember(6)]
        public long Ante;

        /// <summary>
        /// Taken into the hand only when HasStraddle is set, else 0.
        /// </summary>
        [ProtoMember(7)]
        public long Straddle;
    }
}
