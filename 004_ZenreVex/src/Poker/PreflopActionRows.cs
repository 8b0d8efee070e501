namespace ZenreVex.Poker;

/// <summary>
/// The first three actions of a player on a street, one letter each (F, X, C, R).
/// </summary>
public enum PreflopActionRows
{
    None,
    F, C, CF, CC, CR, CCF, CCC, CCR, CRF, CRC, CRR,
    R, RF, RC, RR, RCF, RCC, RCR, RRF, RRC, RRR,
    X
}
