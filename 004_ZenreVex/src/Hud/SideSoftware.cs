namespace ZenreVex.Hud;

/// <summary>
/// Companion tools that run beside a room's tables.
/// </summary>
public enum SideSoftware
{
    StarsHelper,
    SessionLord,
    StarsCaption,
    TableOptimizer,
    PartyCaption,
    MPNTools,
    PacificCaption,
    PacificCaption2,
    IPokerTools,
    WPNTools,
    FullTiltCaption
}
