using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// One server-to-client frame after the 5-byte header; the body is decrypted and read elsewhere.
    /// </summary>
    [ProtoContract]
    public class SCPacket
    {
        [ProtoMember(1)]
        public byte[] Body;
    }
}
