namespace ZenreVex.Live
{
    /// <summary>
    /// The pot as a snapshot shows it. The frames carry no pot figures yet; the pot of a hand
    /// state is worked out from the players' stacks and bets (PotStateLive).
    /// </summary>
    public class PotFrame
    {
    }
}
