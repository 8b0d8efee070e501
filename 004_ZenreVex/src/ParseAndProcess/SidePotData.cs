using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One pot of an all-in hand: its size, who can win it, and the board dealt when the last of
    /// them went all-in (null before the flop).
    /// </summary>
    public class SidePotData
    {
        public double PotSize;
        public List<string> Pretenders;
        public string Board;
        public List<Card> BoardCards;
    }
}
