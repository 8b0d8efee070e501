using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Model
{
    public static class GameTypeHelper
    {
        /// <summary>
        /// The first of the user's game types (ConfigGameTypes) that the hand hits, null when none
        /// does; its callers then fall back to GameTypeOption.Unrecognized.
        /// </summary>
        public static GameTypeOption GetGameTypeOption(Hand hand)
        {
            return ConfigGameTypes.I.GameTypes.FirstOrDefault(x => x.GameType != null && x.GameType.Hits(hand));
        }
    }
}
