/*
 * Player action kinds; only Fold through Raise have stamp letters and JalriVo counterparts.
 */
namespace ZenreVex.Poker;

public enum ActionTypes
{
    None,
    Fold,
    Check,
    Call,
    Bet,
    Raise,
    Preflop_DealtCards
}
