using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// The user's own nicknames, any number a room.
    /// </summary>
    [ProtoContract]
    public class ConfigHeronames : global::Common.SingleFileObject<ConfigHeronames>
    {
        public static ConfigHeronames I => _instance ?? (_instance = new ConfigHeronames().Load());
        private static ConfigHeronames _instance;

        [ProtoMember(1)]
        public Dictionary<Rooms, List<string>> Heronames = new Dictionary<Rooms, List<string>>();

        public bool IsHero(string nickname, Rooms room)
        {
            return Heronames.TryGetValue(room, out var names) && names.Contains(nickname);
        }

        /// <summary>
        /// The room's hero name when there is exactly one, else null.
        /// </summary>
        public string GetSingleHeroname(Rooms room)
        {
            return Heronames.TryGetValue(room, out var names) && names.Count == 1 ? names[0] : null;
        }
    }
}
