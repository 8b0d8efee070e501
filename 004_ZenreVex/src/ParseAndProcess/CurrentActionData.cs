/*
 * Plain mutable holder of four double values and a PlayerInHand reference, with no logic or
 * validation.
 */
namespace ZenreVex.ParseAndProcess
{
    public class CurrentActionData
    {
        public double BetAmount;
        public double InitialStacksizeOnStreet;
        public PlayerInHand Player;
        public double Stacksize;
        public double UncalledBet;
    }
}
