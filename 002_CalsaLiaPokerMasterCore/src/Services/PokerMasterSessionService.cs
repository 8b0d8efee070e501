using System.Collections.Generic;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// The nickname of the account logged in under each user Uuid.
    /// </summary>
    public class PokerMasterSessionService
    {
        public readonly Dictionary<long, string> Heronames = new Dictionary<long, string>();

        /// <summary>
        /// Null when no login is known for this Uuid.
        /// </summary>
        public string FindHeroname(long uuid)
        {
            return Heronames.TryGetValue(uuid, out var heroname) ? heroname : null;
        }
    }
}
