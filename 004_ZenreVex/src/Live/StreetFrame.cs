using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// What a snapshot of the table shows for the street: the street, the board (two characters
    /// per card) and every player's frame.
    /// </summary>
    public class StreetFrame
    {
        public Streets Street;
        public string Board;
        public PlayerFramesSet PlayerFramesSet;

        public StreetFrame Clone()
        {
            return new StreetFrame
            {
                Street = Street,
                Board = Board,
                PlayerFramesSet = PlayerFramesSet.Clone()
            };
        }

        public static StreetFrame FromHand(Hand hand)
        {
            return new StreetFrame
            {
                Street = hand.LastStreet,
                Board = hand.Board,
                PlayerFramesSet = PlayerFramesSet.FromHand(hand)
            };
        }
    }
}
