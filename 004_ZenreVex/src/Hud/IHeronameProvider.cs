using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Tells which of a table's players is the user, for hands whose source does not say.
    /// </summary>
    public interface IHeronameProvider
    {
        /// <summary>
        /// The user's nickname among nicknames; null when the user is not among them.
        /// </summary>
        string GetHeroname(Rooms room, List<string> nicknames);
    }
}
