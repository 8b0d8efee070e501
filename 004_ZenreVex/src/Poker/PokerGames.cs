namespace ZenreVex.Poker
{
    /// <summary>
    /// The game of a hand; stored, so the numbers must stay.
    /// </summary>
    public enum PokerGames
    {
        TexasHoldem = 0,
        Omaha = 1
    }
}
