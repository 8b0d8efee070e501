using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Several accounts that the user knows to be one player, shown under one name.
    /// </summary>
    [ProtoContract]
    public class PlayerAlias : MultiEntity, IPlayersProvider
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public List<NicknameRoom> Players { get; set; } = new List<NicknameRoom>();

        public IEnumerable<NicknameRoom> GetPlayers()
        {
            return Players;
        }

        /// <summary>
        /// The room of the accounts when they all play in one, else null.
        /// </summary>
        public Rooms? GetRoom()
        {
            var rooms = Players.Select(x => x.Room).Distinct().ToList();
            return rooms.Count == 1 ? rooms[0] : (Rooms?) null;
        }
    }
}
