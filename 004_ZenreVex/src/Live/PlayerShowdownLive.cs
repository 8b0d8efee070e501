/*
 * Pairs a player with the pocket cards shown at showdown.
 */
namespace ZenreVex.Live
{
    using ZenreVex.Poker;

    public class PlayerShowdownLive
    {
        public PlayerInfo Player;
        public IPocketCards PocketCards;
    }
}
