/*
 * Holds the small blind, big blind and big bet amounts for limit hold'em.
 */
namespace ZenreVex.ParseAndProcess.Fluent
{
    public class LimitHoldemBlinds
    {
        public double SbAmount;

        public double BbAmount;

        public double BigBetAmount;
    }
}
