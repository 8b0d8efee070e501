/*
 * Names the betting rounds; values rise in play order and skip 1 and 2.
 */
namespace ZenreVex.Poker;

public enum Streets
{
    Preflop = 0,
    Flop = 3,
    Turn = 4,
    River = 5
}
