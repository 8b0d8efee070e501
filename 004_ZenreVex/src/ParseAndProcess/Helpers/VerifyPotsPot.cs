/*
 * Checks, only for hands whose Room is Rooms.PokerMaster, that the players' amounts won add up to
 * minus the rake. Hands from any other room return without being checked.
 */
using Common;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyPotsPot : IVerifyHand
    {
        public void Verify(Hand hand)
        {
            if (hand.Room != Rooms.PokerMaster)
                return;

            double totalAmountWon = 0;
            double totalPotWonAtSD = 0;
            double totalInvestedAmount = 0;

            foreach (var player in hand.Players)
            {
                totalAmountWon += player.AmountWonInHand;
                totalPotWonAtSD += player.PotWonAtSd;
                totalInvestedAmount += player.EffInvestmentInHand;
            }

            // Example: rake 0.5, one player wins 10 and another loses 10.5; the sum is -0.5, which
            // passes within the 1e-06 tolerance.
            if (!totalAmountWon.IsAlmostEqual(-hand.Rake, 1e-06))
                throw new InvalidHandDataException($"The sum of amounts won should be {-hand.Rake} but was {totalAmountWon}", null);
        }
    }
}
