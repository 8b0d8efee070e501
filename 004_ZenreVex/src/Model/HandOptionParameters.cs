namespace ZenreVex.Model;

/// <summary>
/// Hand-wide conditions of a filter, kept as numbers: a Left/Right pair bounds a range, any other
/// member is a flag stored as 1 or 0, PlayersPosition holds a Positions value. The numbers are
/// stored, so new members go at the end.
/// </summary>
public enum HandOptionParameters
{
    AnteLeft,
    AnteRight,
    BBHiddenRight,
    BBLeft,
    BBRight,
    BuyInHiddenRight,
    ChipsumLeft,
    ChipsumRight,
    FishOnBB,
    FishOnSB,
    FishOnSBorBB,
    HasNoStraddle,
    HasStraddle,
    HeroOnBb,
    HeroOnSB,
    HeroOnSBOrBB,
    HeroOnStraddle,
    IsFishOnStraddle,
    IsHoldem,
    IsOmaha,
    IsRegOnStraddle,
    IsZoom,
    MaxBb,
    MaxBuyIn,
    PlayersInHandLeft,
    PlayersInHandRight,
    PlayersPosition,
    RegsOnBlinds,
    SomebodyPostedBlindsOutOfQueue
}
