using System;
using ZenreVex.Common;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public static class RakeHelper
    {
        /// <summary>
        /// The share of the pot a room takes.
        /// </summary>
        private const double RakeShare = 0.05;

        /// <summary>
        /// An estimate of the rake taken on one street: the share of the chips the street added
        /// (never more than the whole pot gives).
        /// </summary>
        public static double GetRakeApprox(double totalBet, double streetBet)
        {
            return (Math.Min(totalBet, streetBet) * RakeShare).RoundDeviation();
        }
    }
}
