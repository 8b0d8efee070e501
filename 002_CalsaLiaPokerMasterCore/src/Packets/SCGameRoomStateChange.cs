using System.Linq;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// The state of one hand at a table, sent to the user Uuid whenever it changes.
    /// </summary>
    [ProtoContract]
    public class SCGameRoomStateChange
    {
        [ProtoMember(1)]
        public long Uuid;

        [ProtoMember(2)]
        public HandStateInfo HandStateInfo;

        public long GameNumber => HandStateInfo.FullGameNumber;

        public PMPlayerHandStateInfo FindBigBlindPlayer() => findRole(UserGameRoles.ER_BB);

        public PMPlayerHandStateInfo FindSmallBlindPlayer() => findRole(UserGameRoles.ER_SB);

        public PMPlayerHandStateInfo FindStraddlePlayer() => findRole(UserGameRoles.ER_Third);

        PMPlayerHandStateInfo findRole(UserGameRoles role)
        {
            return HandStateInfo.PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.EGameRoles == role);
        }
    }
}
