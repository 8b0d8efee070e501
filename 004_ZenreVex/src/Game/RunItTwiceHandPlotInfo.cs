namespace ZenreVex.Game
{
    /// <summary>
    /// The boards of a hand run twice: the board both runs share and each run's own cards.
    /// </summary>
    public class RunItTwiceHandPlotInfo
    {
        public string BaseBoard;
        public string FirstRunCards;
        public string SecondRunCards;
    }
}
