using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Names the statistics gathered at one table window; zoom and ordinary hands at the same
    /// window are kept apart.
    /// </summary>
    public struct TablePsdCacheId
    {
        public IntPtr TableHwnd;

        public bool IsZoom;
    }

    /// <summary>
    /// The statistics of the players gathered at each open table window, shown in table-stats
    /// mode; a player's entry goes when the player leaves the table, all of a table's when its
    /// window closes.
    /// </summary>
    public class TablesPsdCache
    {
        private readonly Dictionary<TablePsdCacheId, Dictionary<string, PlayerStatisticsData>> _tables =
            new Dictionary<TablePsdCacheId, Dictionary<string, PlayerStatisticsData>>();

        /// <summary>
        /// Null when nothing was gathered for the player at this table.
        /// </summary>
        public PlayerStatisticsData FindPsd(TablePsdCacheId id, string nickname)
        {
            lock (_tables)
            {
                return _tables.TryGetValue(id, out var players) && players.TryGetValue(nickname, out var psd) ? psd : null;
            }
        }

        /// <summary>
        /// Counts a finished hand into the statistics of its players at its table window.
        /// </summary>
        public void AddHand(Hand hand)
        {
            var builder = StatsBuilder.OfProgramFilters();
            lock (_tables)
            {
                var id = new TablePsdCacheId { TableHwnd = hand.TableHwnd, IsZoom = hand.GameType.IsZoom };
                if (!_tables.TryGetValue(id, out var players))
                    _tables[id] = players = new Dictionary<string, PlayerStatisticsData>();
                builder.AddHand(hand,
                    x => players.TryGetValue(x.Nickname, out var psd) ? psd : players[x.Nickname] = new PlayerStatisticsData { Player = x });
            }
        }

        /// <summary>
        /// On an anonymous table the seats are renamed every hand, so whoever is not seated now is gone.
        /// </summary>
        public void RemoveLeavedPlayers(IntPtr tableHwnd, List<string> nicknamesAtTable)
        {
            lock (_tables)
            {
                foreach (var table in _tables.Where(x => x.Key.TableHwnd == tableHwnd).Select(x => x.Value))
                {
                    foreach (string nickname in table.Keys.Where(x => !nicknamesAtTable.Contains(x)).ToList())
                        table.Remove(nickname);
                }
            }
        }

        public void CheckLeavedPlayers(IntPtr tableHwnd, List<string> nicknamesAtTable)
        {
            RemoveLeavedPlayers(tableHwnd, nicknamesAtTable);
        }

        public void HandleTableClosed(IntPtr tableHwnd)
        {
            lock (_tables)
            {
                foreach (TablePsdCacheId id in _tables.Keys.Where(x => x.TableHwnd == tableHwnd).ToList())
                    _tables.Remove(id);
            }
        }
    }
}
