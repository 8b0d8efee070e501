namespace ZenreVex.ParseAndProcess.Parsers
{
    /// <summary>
    /// A seat line as read: seat, nickname and stack.
    /// </summary>
    public class PlayerParsedData
    {
        public int SeatNmb;
        public string Nickname;
        public double Stacksize;
    }
}
