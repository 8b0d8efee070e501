/*
 * Caches combined statistics per alias id, building each entry by adding up the cached statistics
 * of every player in the alias. Entries are dropped one alias at a time or all together through
 * Clear. Setting ClearOnManualImportStopped to true subscribes a full clear to the manual import
 * stopped event.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;

namespace ZenreVex.Database
{
    public class AliasPsdCache : KeyValueCache<int, PlayerStatisticsData>
    {
        readonly PsdCache Cache = Workflow.Get<PsdCache>();

        public bool ClearOnManualImportStopped
        {
            set
            {
                // False does nothing and removes no earlier subscription; setting true twice
                // subscribes twice.
                if (value)
                {
                    Workflow.EventAggregator.GetEvent<ManualImportStopped>().Subscribe((a) => { Clear(); });
                }
            }
        }
        void ClearOnNotesSaved(object a) { Clear(); }
        void ClearOnPlayerNotesSaved(object a) { Clear(); }

        public PlayerStatisticsData GetAliasPsd(int aliasId)
        {
            return GetItem(aliasId);
        }

        public override PlayerStatisticsData LoadItem(int aliasId)
        {
            PlayerStatisticsData aliasPsd;
            var alias = aliasId.GetEntityOrThrow<PlayerAlias>();

            // AliasPlayers lists every player of the alias, including those with no cached
            // statistics.
            aliasPsd = new PlayerStatisticsData
            {
                AliasPlayers = alias.Players.ToList(),
                AliasId = aliasId,
            };

            foreach (NicknameRoom player in alias.Players)
            {
                PlayerStatisticsData playerData = Cache.GetPsd(player);
                
                // Players that have no cached statistics are skipped, so an alias whose players
                // have none gets an entry with no added data.
                if(playerData == null)
                {
                    continue;
                }

                aliasPsd.AddData(playerData, false);
                // Both the statistics and the report data of each player are merged into the alias
                // entry.
                aliasPsd.AddReportData(playerData);
            }

            return aliasPsd;
        }

        void RemoveFromAliasCache(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }
        void RemoveFromAliasCache2(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }

        void ClearOnPlayerAliasInfoUpdated(MemoryEventArgs a)
        {
            Clear();
        }
    }
}
