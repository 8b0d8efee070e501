using System;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// Figures a hand history states itself, where its room writes them.
    /// </summary>
    public class ParseResult
    {
        public double? Rake;
        public bool? PotWonIncludesReturnedBet;
        public DateTime? DatePlayed;
    }
}
