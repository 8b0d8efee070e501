using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    [ProtoContract]
    public class UserInfo
    {
        [ProtoMember(1)]
        public long Uuid;

        /// <summary>
        /// The name shown at the table; it is the player's nickname.
        /// </summary>
        [ProtoMember(2)]
        public string SShowID;

        public string Nickname => SShowID;
    }
}
