using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The players' statistics read from the database once and kept; building statistics adds
    /// hands to them and stores the players it changed.
    /// </summary>
    public class PsdCache : Import.Helpers.IPsdForTournamentSummaryProvider
    {
        private readonly Dictionary<NicknameRoom, PlayerStatisticsData> _cache = new Dictionary<NicknameRoom, PlayerStatisticsData>();
        private readonly HashSet<NicknameRoom> _changed = new HashSet<NicknameRoom>();
        private readonly PsdFromDatabaseProvider _provider = new PsdFromDatabaseProvider();

        /// <summary>
        /// Null when the player has no statistics.
        /// </summary>
        public PlayerStatisticsData GetPsd(NicknameRoom player)
        {
            lock (_cache)
            {
                PlayerStatisticsData psd;
                if (!_cache.TryGetValue(player, out psd))
                {
                    psd = _provider.GetPsd(player);
                    if (psd != null)
                        _cache[player] = psd;
                }

                return psd;
            }
        }

        public PlayerStatisticsData GetPsd(string nickname, Rooms room, long tournamentId)
        {
            return GetOrCreatePsd(nickname.ToNicknameRoom(room));
        }

        private PlayerStatisticsData GetOrCreatePsd(NicknameRoom player)
        {
            lock (_cache)
            {
                PlayerStatisticsData psd = GetPsd(player);
                if (psd == null)
                {
                    psd = new PlayerStatisticsData { Player = player };
                    _cache[player] = psd;
                }

                _changed.Add(player);
                return psd;
            }
        }

        /// <summary>
        /// Counts the processed hands into their players' statistics.
        /// </summary>
        public void AddHands(IEnumerable<Hand> hands, IEnumerable<CompiledFilter> filters)
        {
            var builder = new StatsBuilder(filters);
            foreach (Hand hand in hands)
                builder.AddHand(hand, GetOrCreatePsd);
        }

        /// <summary>
        /// Counts the processed hands through every filter of the program.
        /// </summary>
        public void AddHands(IEnumerable<Hand> hands)
        {
            var builder = StatsBuilder.OfProgramFilters();
            foreach (Hand hand in hands)
                builder.AddHand(hand, GetOrCreatePsd);
        }

        /// <summary>
        /// Stores the players whose statistics changed since the last save.
        /// </summary>
        public void Save()
        {
            List<PlayerStatisticsData> changed;
            lock (_cache)
            {
                changed = _changed.Select(x => _cache[x]).ToList();
                _changed.Clear();
            }

            foreach (PlayerStatisticsData psd in changed)
                _provider.Save(psd);
        }

        public void Clear()
        {
            lock (_cache)
            {
                _cache.Clear();
                _changed.Clear();
            }
        }
    }
}
