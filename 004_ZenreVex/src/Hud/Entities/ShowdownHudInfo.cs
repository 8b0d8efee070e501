using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud.Entities
{
    /// <summary>
    /// The last showdown of a table, shown over it until the next one: the board and the cards
    /// each opponent showed.
    /// </summary>
    public class ShowdownHudInfo
    {
        public Hand Hand;

        /// <summary>
        /// The board, two characters a card; null when the hand ended before the flop.
        /// </summary>
        public string Board;

        public List<ShowdownSeatHudInfo> SeatInfos;

        /// <summary>
        /// Null when no opponent's cards are known in the processed hand.
        /// </summary>
        public static ShowdownHudInfo FromHand(Hand hand)
        {
            var seatInfos = hand.Players.Where(x => !x.IsHero && x.IsCardsKnown).Select(x => new ShowdownSeatHudInfo
            {
                SeatNmb = x.SeatNmb,
                Nickname = x.Nickname,
                Cards = x.PocketCards,
                AllinEquity = x.AllinStreet != null && hand.HasAllinComparison && x.MaxPotToWin > 0 ? x.AllInEvInHand / x.MaxPotToWin * 100 : (double?)null
            }).ToList();

            if (seatInfos.Count == 0)
                return null;

            return new ShowdownHudInfo { Hand = hand, Board = string.IsNullOrEmpty(hand.Board) ? null : hand.Board, SeatInfos = seatInfos };
        }
    }
}
