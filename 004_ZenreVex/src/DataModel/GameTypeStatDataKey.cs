/*
 * Protobuf-serializable key made of a game type option id and an optional hero. The hero-data
 * cache uses it both as its lookup key and to fetch per-type hero data.
 */
using System.Collections.Concurrent;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public struct GameTypeStatDataKey
    {
        [ProtoMember(1)]
        public int GameTypeOptionId;

        [ProtoMember(2)]
        public NicknameRoom? Hero;

        public GameTypeStatDataKey(int gameTypeOptionId, NicknameRoom? hero)
        {
            GameTypeOptionId = gameTypeOptionId;
            Hero = hero;
        }
    }
}
