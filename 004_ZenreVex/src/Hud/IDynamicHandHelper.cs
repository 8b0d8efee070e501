using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Builds a hand from a side software's hand-history message while the hand is played.
    /// </summary>
    public interface IDynamicHandHelper
    {
        /// <summary>
        /// The hand as far as the message goes; null when the message holds none.
        /// </summary>
        Hand OnReceived(string msg);

        string GetHandDynamicId(string msg);
    }
}
