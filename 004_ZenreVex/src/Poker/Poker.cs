/*
 * Defines a nickname and room pair that serialises with protobuf-net and acts as a single-player
 * provider, with helpers to build it and to turn it into a compact string.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model;
using ProtoBuf;

namespace ZenreVex.Poker
{
    [ProtoContract]
    public struct NicknameRoom : IPlayersProvider
    {
        /// <summary>
        /// Protobuf field numbers 1 and 2 identify these properties in stored data, so changing
        /// them breaks reading data written earlier.
        /// </summary>
        [ProtoMember(1)]
        public string Nickname { get; set; }
        [ProtoMember(2)]
        public Rooms Room { get; set; }

        public override string ToString()
        {
            return Nickname + " (" + Room.ToAbbreviation() + ")";
        }

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            yield return this;
        }

        public PlayerAliasKey ToPlayerAliasKey()
        {
            return new PlayerAliasKey
            {
                SinglePlayer = this
            };
        }
    }

    public static class NicknameRoomExtensions
    {
        /// <summary>
        /// The struct arrives as a copy, so the caller's variable is unchanged and only the
        /// returned value carries the new fields.
        /// </summary>
        public static NicknameRoom Init(this NicknameRoom nickRoom, string nickname, Rooms room)
        {
            nickRoom.Nickname = nickname;
            nickRoom.Room = room;
            return nickRoom;
        }

        public static NicknameRoom ToNicknameRoom(this string nickname, Rooms room)
        {
            return new NicknameRoom()
            {
                Nickname = nickname,
                Room = room
            };
        }

        public static string ToStr(this NicknameRoom nickRoom)
        {
            // Joins the room's numeric value and the nickname, so room value 3 and "player1" give
            // "3player1".
            return (int)nickRoom.Room + nickRoom.Nickname;
        }
    }
}
