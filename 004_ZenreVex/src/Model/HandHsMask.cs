namespace ZenreVex.Model
{
    /// <summary>
    /// A player's hand values and the board textures, per street (HandValueEvaluator,
    /// BoardToMaskConverter).
    /// </summary>
    public class HandHsMask
    {
        public HandValues FlopHandValueMask { get; set; }
        public HandValues TurnHandValueMask { get; set; }
        public HandValues RiverHandValueMask { get; set; }

        public FlopBoard FlopBoardMask { get; set; }
        public TurnBoard TurnBoardMask { get; set; }
        public RiverBoard RiverBoardMask { get; set; }
    }
}
