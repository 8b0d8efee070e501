using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public static class PositionsHelper
    {
        /// <summary>
        /// Sets each player's position from the dealer's seat, the way Hand.Process counts them:
        /// one bit per seat back from the big blind (BB, SB, BTN, CO, ...), the straddle on the
        /// seat after the big blind. Heads-up the dealer is the small blind.
        /// </summary>
        public static void FillPositions(List<PlayerStateLive> playerStates, int dealerSeatNmb, bool hasStraddle, int tableSize)
        {
            // Seats after the dealer first, so the list runs SB, BB, ... and ends with the button.
            var players = playerStates.OrderBy(x => x.SeatNmb <= dealerSeatNmb).ThenBy(x => x.SeatNmb).ToList();
            var count = players.Count;

            if (count == 2)
            {
                players[0].PlayerInfo.Position = Positions.BB;
                players[1].PlayerInfo.Position = Positions.SB;
                return;
            }

            for (int i = 0; i < count; i++)
            {
                // Index 1 is the big blind, at distance 0; the button at the end is at distance 2.
                var distanceFromBB = i <= 1 ? 1 - i : count + 1 - i;
                players[i].PlayerInfo.Position = hasStraddle && i == 2 ? Positions.Straddle : (Positions)(1 << distanceFromBB);
            }
        }
    }
}
