namespace ZenreVex.Poker;

public enum Currencies
{
    Dollar,
    Points,
    Yuan
}
