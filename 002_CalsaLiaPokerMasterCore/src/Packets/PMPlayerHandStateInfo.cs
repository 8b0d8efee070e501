using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    /// <summary>
    /// One seat of the table, in seat order; a seat without a user is empty. PoketCards holds two
    /// characters per card.
    /// </summary>
    [ProtoContract]
    public class PMPlayerHandStateInfo
    {
        [ProtoMember(1)]
        public UserInfo UserInfo;

        [ProtoMember(2)]
        public bool IsDealer;

        [ProtoMember(3)]
        public UserGameRoles EGameRoles;

        [ProtoMember(4)]
        public UserGameStates GameState;

        [ProtoMember(5)]
        public UserGameStates? LastAction;

        [ProtoMember(6)]
        public long LRemainStacks;

        /// <summary>
        /// Put in on the current street.
        /// </summary>
        [ProtoMember(7)]
        public long BetAmount;

        [ProtoMember(8)]
        public string PoketCards;

        public string Nickname => UserInfo?.Nickname;

        public bool IsEmpty => string.IsNullOrEmpty(Nickname);

        public bool HasKnownCards => !string.IsNullOrWhiteSpace(PoketCards);

        public bool IsHero(long uuid) => UserInfo != null && UserInfo.Uuid == uuid;
    }
}
