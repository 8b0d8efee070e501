namespace ZenreVex.Poker
{
    /// <summary>
    /// How many players saw the flop; FourOrMore covers every larger count.
    /// </summary>
    public enum PlayersCountOnFlop
    {
        Two = 2,
        Three = 3,
        FourOrMore = 4
    }
}
