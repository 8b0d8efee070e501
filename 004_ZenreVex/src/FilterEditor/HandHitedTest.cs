using ZenreVex.ParseAndProcess;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// A hand that a filter being tested hit, with the player who hit it.
    /// </summary>
    public class HandHitedTest
    {
        public HandHitedTest(Hand hand, string hitedPlayer)
        {
            Hand = hand;
            HitedPlayer = hitedPlayer;
        }

        public Hand Hand { get; }

        public string HitedPlayer { get; }
    }
}
