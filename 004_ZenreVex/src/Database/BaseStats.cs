namespace ZenreVex.Database
{
    /// <summary>
    /// A player's hands and how many of them he put money in (VPIP) and raised preflop (PFR).
    /// </summary>
    public class BaseStats
    {
        public int Hands;
        public int VpipHands;
        public int PfrHands;

        /// <summary>
        /// In percent of the hands, 0 with no hands.
        /// </summary>
        public double Vpip => Hands == 0 ? 0 : VpipHands * 100.0 / Hands;

        public double Pfr => Hands == 0 ? 0 : PfrHands * 100.0 / Hands;

        /// <summary>
        /// Adds another account's hands to these; null adds nothing.
        /// </summary>
        public void Add(BaseStats stats)
        {
            if (stats == null)
                return;
            Hands += stats.Hands;
            VpipHands += stats.VpipHands;
            PfrHands += stats.PfrHands;
        }
    }
}
