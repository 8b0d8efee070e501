using System.Linq;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    [ProtoContract]
    public class GameResultInfo
    {
        [ProtoMember(1)]
        public GamePotResultInfo[] StGamePotResultInfo;
    }

    /// <summary>
    /// One pot: its winners and, at the same index, what each of them won.
    /// </summary>
    [ProtoContract]
    public class GamePotResultInfo
    {
        [ProtoMember(1)]
        public UserInfo[] StUserWiner;

        [ProtoMember(2)]
        public long[] LUserPots;

        /// <summary>
        /// The same winners winning the same amounts.
        /// </summary>
        public bool IsDuplicate(GamePotResultInfo other)
        {
            return other != null
                && (StUserWiner ?? new UserInfo[0]).Select(x => x.Nickname).SequenceEqual((other.StUserWiner ?? new UserInfo[0]).Select(x => x.Nickname))
                && (LUserPots ?? new long[0]).SequenceEqual(other.LUserPots ?? new long[0]);
        }
    }
}
