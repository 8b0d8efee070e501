/*
 * Card suits numbered 0 to 3, declared from the highest value down.
 */
namespace ZenreVex.Poker;

public enum Suits
{
    Hearts = 3,
    Spades = 2,
    Clubs = 1,
    Diamonds = 0
}
