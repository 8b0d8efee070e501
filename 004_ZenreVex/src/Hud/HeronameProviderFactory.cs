using System.Collections.Generic;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public static class HeronameProviderFactory
    {
        public static IHeronameProvider GetHeronameProvider(Rooms room)
        {
            return new HeronameProviderByConfig();
        }

        /// <summary>
        /// The user's nickname is the one set for the room in the settings.
        /// </summary>
        private class HeronameProviderByConfig : IHeronameProvider
        {
            public string GetHeroname(Rooms room, List<string> nicknames)
            {
                var heroname = ConfigRooms.I.GetHeroname(room);
                return heroname != null && nicknames.Contains(heroname) ? heroname : null;
            }
        }
    }
}
