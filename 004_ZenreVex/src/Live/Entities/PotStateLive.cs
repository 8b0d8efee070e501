using System.Linq;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// The pot of a live hand: TotalPot is every chip put in; PotInCenter the part of it that no
    /// longer lies before the players as a bet on the current street.
    /// </summary>
    public class PotStateLive
    {
        public double TotalPot;
        public double PotInCenter;

        /// <summary>
        /// Antes and blinds: what the players' stacks have lost since the hand began.
        /// </summary>
        public static PotStateLive FromHandFrame(HandFrame handFrame)
        {
            var totalPot = handFrame.PlayerFrames.Sum(x => x.Player.InitialStacksize - x.Stacksize);
            return new PotStateLive
            {
                TotalPot = totalPot,
                PotInCenter = totalPot - handFrame.PlayerFrames.Sum(x => x.BetAmount)
            };
        }

        /// <summary>
        /// A new street: the bets of the last one have gone to the center.
        /// </summary>
        public void HandleDeal()
        {
            PotInCenter = TotalPot;
        }

        /// <summary>
        /// Takes the sum of the players' bets on the street after an action.
        /// </summary>
        public void HandlePotInCenterChanged(double betsOnStreet)
        {
            TotalPot = PotInCenter + betsOnStreet;
        }
    }
}
