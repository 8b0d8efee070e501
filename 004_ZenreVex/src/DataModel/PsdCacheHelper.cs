using Common;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    public static class PsdCacheHelper
    {
        /// <summary>
        /// The statistics of a player, or of an alias's accounts together; null when there are
        /// none.
        /// </summary>
        public static PlayerStatisticsData GetPsd(PlayerAliasKey key)
        {
            if (!key.IsAlias)
                return Workflow.GetOrThrow<PsdCache>().GetPsd(key.SinglePlayer);

            PlayerAlias alias = key.AliasId.GetEntity<PlayerAlias>();
            PlayerStatisticsData psd = alias == null ? null : AliasHelper.GetPlayersPsdAsync(alias.Players).Result;
            if (psd != null && alias.Players.Count > 1)
                psd.AliasId = alias.Id;
            return psd;
        }
    }
}
