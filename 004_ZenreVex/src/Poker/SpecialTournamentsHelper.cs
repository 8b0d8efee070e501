/*
 * Holds a fixed table of special tournaments for each room and returns a room's list through the
 * GetValue extension.
 */
using System.Collections.Generic;

using Common;

namespace ZenreVex.Poker
{
    public class SpecialTournamentsHelper
    {
        /// <summary>
        /// Only PokerStars has entries, and both the dictionary and its lists are public and
        /// mutable, so callers can change what GetSpecialTournaments returns.
        /// </summary>
        public static Dictionary<Rooms, List<SpecialTournamentInfo>> SpecialTrnies = new Dictionary<Rooms, List<SpecialTournamentInfo>>
        {
            {
                Rooms.PokerStars, new List<SpecialTournamentInfo>
                {
                    new SpecialTournamentInfo("Sunday Million", 200, 15, Currencies.Dollar),
                    new SpecialTournamentInfo("The Big", 20, 2, Currencies.Dollar),
                }
            },
        };

        public static List<SpecialTournamentInfo> GetSpecialTournaments(Rooms room)
        {
            return SpecialTrnies.GetValue(room);
        }
    }
}
