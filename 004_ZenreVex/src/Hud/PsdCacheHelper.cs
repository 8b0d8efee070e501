using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The stored statistics of a player, or of all accounts of an alias added together.
    /// </summary>
    public static class PsdCacheHelper
    {
        /// <summary>
        /// Null for a player with no statistics.
        /// </summary>
        public static PlayerStatisticsData GetPsd(PlayerAliasKey key)
        {
            return key.IsAlias
                ? Workflow.Get<AliasPsdCache>().GetAliasPsd(key.AliasId)
                : Workflow.Get<PsdCache>().GetPsd(key.SinglePlayer);
        }
    }

    public static class AliasHelper
    {
        /// <summary>
        /// The alias that holds this account, null when none does.
        /// </summary>
        public static PlayerAlias FindIntegratedAlias(string nickname, Rooms room)
        {
            NicknameRoom player = nickname.ToNicknameRoom(room);
            return RepositoriesContainer.PlayerAliases?.ListObjects.Find(x => x.Players.Contains(player));
        }
    }

    /// <summary>
    /// Which hero's figures the vs-hero statistics show at a table: 1 when a hero sits there,
    /// 0 (all) when not, as FilterChecker counts them.
    /// </summary>
    public class HeroIdProvider
    {
        public byte GetHeroId(ParseAndProcess.Hand hand)
        {
            return (byte)(hand.HasHero ? 1 : 0);
        }
    }
}
