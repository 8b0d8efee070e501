/*
 * Values start at 1, so a default value of 0 names no speed.
 */
namespace ZenreVex.Poker;

public enum TournamentSpeedTypes
{
    Normal = 1,
    Turbo = 2,
    SuperTurbo = 3
}
