using ZenreVex.Poker;

namespace ZenreVex.Hud.Entities
{
    /// <summary>
    /// The cards a player showed and, after an all-in, his share of the pot he contested.
    /// </summary>
    public class ShowdownSeatHudInfo
    {
        public int SeatNmb;

        public string Nickname;

        public IPocketCards Cards;

        /// <summary>
        /// Percent; null when the player was not all-in.
        /// </summary>
        public double? AllinEquity;
    }
}
