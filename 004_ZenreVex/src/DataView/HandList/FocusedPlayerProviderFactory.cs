using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// Finds in a hand the player a hand list is about.
    /// </summary>
    public interface IFocusedPlayerProvider
    {
        PlayerInHand GetFocusedPlayer(Hand hand);
    }

    public static class FocusedPlayerProviderFactory
    {
        /// <summary>
        /// The hero (as configured) in hero statistics, else the viewed player or alias.
        /// </summary>
        public static IFocusedPlayerProvider FromContext(StatisticsViewData data, StatisticsViewContext context)
        {
            return new FocusedPlayerProvider(hand => context.IsHerosStatisticsMode
                ? hand.HeroPlayerByConfig
                : hand.FindPlayer(data.PlayerAliasKey) ?? hand.FindPlayer(data.Nickname));
        }

        private class FocusedPlayerProvider : IFocusedPlayerProvider
        {
            private readonly Func<Hand, PlayerInHand> _find;

            public FocusedPlayerProvider(Func<Hand, PlayerInHand> find)
            {
                _find = find;
            }

            public PlayerInHand GetFocusedPlayer(Hand hand)
            {
                return _find(hand);
            }
        }
    }
}
