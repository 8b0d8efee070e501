namespace ZenreVex.Model
{
    /// <summary>
    /// Case: the hand meets the filter. Opp: the hand could have met it (always true with Case).
    /// </summary>
    public struct CaseOpp
    {
        public bool Case;
        public bool Opp;
    }
}
