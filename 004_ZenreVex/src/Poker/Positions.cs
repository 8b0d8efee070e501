using System;

namespace ZenreVex.Poker;

/// <summary>
/// One bit a seat, counted from the big blind: BB is 1 and each seat further from it doubles.
/// Straddle is the top bit. Values are stored as ints, so they must not change.
/// </summary>
[Flags]
public enum Positions
{
    UndefinedPos = 0,
    BB = 1,
    SB = 2,
    BTN = 4,
    CO = 8,
    MP2 = 16,
    MP1 = 32,
    MP = 64,
    UTG2 = 128,
    UTG1 = 256,
    UTG = 512,
    Straddle = 1024,
    All = BB | SB | BTN | CO | MP2 | MP1 | MP | UTG2 | UTG1 | UTG | Straddle
}
