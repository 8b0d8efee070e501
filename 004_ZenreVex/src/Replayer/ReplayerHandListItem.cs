using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// A row of the replayer's hand list.
    /// </summary>
    public class ReplayerHandListItem
    {
        public Hand Hand { get; set; }
        public double FinalPot { get; set; }
        public bool HasShowdown { get; set; }
        public bool HeroDidVpip { get; set; }
        public double HeroAmountWon { get; set; }
    }
}
