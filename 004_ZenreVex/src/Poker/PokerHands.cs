namespace ZenreVex.Poker;

/// <summary>
/// Made-hand types, weakest first, so numeric comparison ranks them.
/// </summary>
public enum PokerHands
{
    HighCard = 0,
    Pair = 1,
    TwoPair = 2,
    Trips = 3,
    Straight = 4,
    Flush = 5,
    FullHouse = 6,
    FourOfAKind = 7,
    StraightFlush = 8
}
