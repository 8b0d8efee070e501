using Common;
using ZenreVex.Database;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    public static class PsdCacheHelper
    {
        /// <summary>
        /// The statistics of a player, or of an alias's accounts together (AliasPsdCache); null
        /// when there are none.
        /// </summary>
        public static PlayerStatisticsData GetPsd(PlayerAliasKey key)
        {
            return key.IsAlias
                ? Workflow.GetOrThrow<AliasPsdCache>().GetAliasPsd(key.AliasId)
                : Workflow.GetOrThrow<PsdCache>().GetPsd(key.SinglePlayer);
        }
    }
}
