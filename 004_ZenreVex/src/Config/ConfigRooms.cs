using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Settings per room: the user's own nickname there.
    /// </summary>
    [ProtoContract]
    public class ConfigRooms : global::Common.SingleFileObject<ConfigRooms>
    {
        public static ConfigRooms I => _instance ?? (_instance = new ConfigRooms().Load());
        private static ConfigRooms _instance;

        [ProtoMember(1)]
        public Dictionary<Rooms, string> Heronames = new Dictionary<Rooms, string>();

        /// <summary>
        /// The hero nickname set for the room, or null.
        /// </summary>
        public string GetHeroname(Rooms room)
        {
            return Heronames.GetValue(room);
        }
    }
}
