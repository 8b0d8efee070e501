namespace ZenreVex.Poker;

/// <summary>
/// Hand-history converters a room's histories go through.
/// </summary>
public enum HhConverters
{
    PlanetConverter,
    KingsConverter,
    PokerMasterPrivateConverter
}
