/*
 * Builds limit hold'em blind amounts from the two bet sizes. The big bet is copied unchanged and
 * the small bet becomes the big blind.
 */
using Common;

namespace ZenreVex.ParseAndProcess.Fluent
{
    public class LimitHoldemBlindsHelper
    {
        public static LimitHoldemBlinds GetBlinds(double bigBet, double smallBet)
        {
            LimitHoldemBlinds limitHoldemBlinds;
            limitHoldemBlinds = new LimitHoldemBlinds {BigBetAmount = bigBet};
            limitHoldemBlinds.BbAmount = smallBet;
            // Known stakes are matched within 1e-6 and get a fixed small blind that is not half
            // the small bet, e.g. 3 gives 1 and 25 gives 10.
            if (smallBet.IsAlmostEqual(0.05, 1E-06))
            {
                limitHoldemBlinds.SbAmount = 0.02;
            }
            else if (smallBet.IsAlmostEqual(0.25, 1E-06))
            {
                limitHoldemBlinds.SbAmount = 0.1;
            }
            else if (smallBet.IsAlmostEqual(3.0, 1E-06))
            {
                limitHoldemBlinds.SbAmount = 1.0;
            }
            else if (smallBet.IsAlmostEqual(5.0, 1E-06))
            {
                limitHoldemBlinds.SbAmount = 2.0;
            }
            else if (smallBet.IsAlmostEqual(25.0, 1E-06))
            {
                limitHoldemBlinds.SbAmount = 10.0;
            }
            else
            {
                // Any other small bet gets half, passed through RoundDeviation; e.g. 2 gives about
                // 1.
                limitHoldemBlinds.SbAmount = ZenreVex.Common.DoubleExtensions.RoundDeviation(smallBet / 2.0);
            }
            return limitHoldemBlinds;
        }
    }
}
