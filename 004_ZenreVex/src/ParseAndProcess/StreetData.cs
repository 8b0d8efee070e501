using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One street: its new board cards and its actions, with the pot figures Process adds.
    /// </summary>
    public class StreetData
    {
        public Streets Street;
        public List<ActionInHand> Actions = new List<ActionInHand>();
        /// <summary>
        /// The cards dealt on this street only: three on the flop, one on turn and river.
        /// </summary>
        public List<Card> StreetBoardCards;
        /// <summary>
        /// The whole board as far as this street; set by Process.
        /// </summary>
        public List<Card> BoardCards;
        public string BoardStreetCard => StreetBoardCards?.ToCardsString();
        public double InitialPot;
        public double InitialPotInBB;
        public Dictionary<string, double> PlayersStackSizes = new Dictionary<string, double>();
        public int PlayersInAllinCount;
        public int ActivePlayersCount;
        public bool ContainsAllinAction;
        public bool ActionCapped;
        public ActionTypes LastActionType;
    }
}
