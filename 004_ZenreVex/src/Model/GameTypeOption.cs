namespace ZenreVex.Model
{
    /// <summary>
    /// The game type a hand is counted under; Unrecognized when none fits.
    /// </summary>
    public class GameTypeOption
    {
        public static readonly GameTypeOption Unrecognized = new GameTypeOption();

        public int Id;

        public FishRegOption FishRegOption = new FishRegOption();
    }
}
