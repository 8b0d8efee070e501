using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// A player in an all-in: the hole cards in, the expected winnings and the chance to win out.
    /// </summary>
    public class AllinEvPlayerData
    {
        public List<Card> Holecards;
        public PlayerInHand Player;
        public double AllinEv;
        public double WinChance;
    }
}
