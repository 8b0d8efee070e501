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

        /// <summary>
        /// The seat the hero is shown on, by room and table size; the HUD turns the table so.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<Rooms, Dictionary<int, int>> PreferedSeats = new Dictionary<Rooms, Dictionary<int, int>>();

        /// <summary>
        /// 0 when none is set: the table is not turned.
        /// </summary>
        public int GetPreferedSeat(int tableSize, Rooms room)
        {
            return PreferedSeats.GetValue(room)?.GetValue(tableSize) ?? 0;
        }
    }
}
