using ZenreVex.ParseAndProcess;

namespace ZenreVex.Model
{
    public static class GameTypeHelper
    {
        /// <summary>
        /// The game type option a hand counts under, null when none fits. The options are the
        /// user's game types, of which this build holds none yet, so every hand gets null and its
        /// callers fall back to GameTypeOption.Unrecognized.
        /// </summary>
        public static GameTypeOption GetGameTypeOption(Hand hand)
        {
            return null;
        }
    }
}
