namespace ZenreVex
{
    /// <summary>
    /// The draws of pocket cards on an unfinished board (DrawEvaluate_Holdem).
    /// </summary>
    public class DrawEvaluationResult
    {
        public bool FlushDraw { get; set; }
        /// <summary>A backdoor flush draw: suited pocket cards with one board card of their suit.</summary>
        public bool Backdoor { get; set; }
        /// <summary>The flush draw holds the ace of its suit.</summary>
        public bool AhighInFDro { get; set; }
        /// <summary>An open-ended straight draw, or two gutshots.</summary>
        public bool StraightDraw { get; set; }
        public bool Gutshot { get; set; }
        /// <summary>The rank that fills the gutshot.</summary>
        public int GutshotOut { get; set; }
    }
}
