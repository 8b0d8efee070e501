using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public static class TournamentStructureProvider
    {
        /// <summary>
        /// The share of a sit-and-go's prize pool paid for a place: heads-up the winner takes
        /// all; up to 6 seats 65/35; larger tables 50/30/20. Other places get nothing.
        /// </summary>
        public static double GetPrizePercentage(Rooms room, TournamentInfo tournamentInfo, int place)
        {
            double[] shares = tournamentInfo.TableSize <= 2
                ? new[] {1.0}
                : tournamentInfo.TableSize <= 6
                    ? new[] {0.65, 0.35}
                    : new[] {0.5, 0.3, 0.2};

            return place >= 1 && place <= shares.Length ? shares[place - 1] : 0;
        }
    }
}
