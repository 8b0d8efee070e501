/*
 * Reads every player's hand, VPIP-hand and PFR-hand counts from the players table into a
 * dictionary, either on a background task through LoadAsync or at once through Load, and answers
 * lookups by nickname and room. Each load builds a whole new dictionary and swaps it in. It then
 * marks the repository loaded and raises AnyStatRecordUpdated for each changed player.
 * WaitLoadingPlayers blocks until the latest background load ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Every player's base stats from the players table, held in memory once loaded.
    /// </summary>
    public class PlayersBaseStatsRepository
    {
        /// <summary>
        /// Replaced whole by Load and never edited in place, so a reader sees either the old
        /// dictionary or the new one.
        /// </summary>
        private Dictionary<NicknameRoom, BaseStats> _stats = new Dictionary<NicknameRoom, BaseStats>();
        /// <summary>
        /// A finished task before the first LoadAsync, so WaitLoadingPlayers returns at once.
        /// </summary>
        private Task _loading = Task.CompletedTask;

        public bool IsLoaded { get; private set; }

        public event Action<PlayerHandsData> AnyStatRecordUpdated;

        /// <summary>
        /// Null when the player has no built hands.
        /// </summary>
        public BaseStats Get(string nickname, Rooms room)
        {
            return _stats.TryGetValue(nickname.ToNicknameRoom(room), out var stats) ? stats : null;
        }

        public void LoadAsync()
        {
            _loading = Task.Run(Load);
        }

        public void WaitLoadingPlayers()
        {
            _loading.Wait();
        }

        public void Load()
        {
            var stats = "SELECT nickname, room, hands, vpip_hands, pfr_hands FROM players".ExecuteQuery(dr => new
                {
                    Player = dr.GetString(0).ToNicknameRoom((Rooms) dr.GetInt32(1)),
                    Stats = new BaseStats {Hands = dr.GetInt32(2), VpipHands = dr.GetInt32(3), PfrHands = dr.GetInt32(4)}
                })
                .ToDictionary(x => x.Player, x => x.Stats);
            // Runs before _stats is replaced, because Get still reads the old dictionary. A player
            // going from 100 hands to 120, or new to the table, is reported. A player in the old
            // dictionary but not in the new one is reported too. A player whose hand count stayed
            // the same but whose VPIP changed is not.
            var changed = stats.Where(x => Get(x.Key.Nickname, x.Key.Room)?.Hands != x.Value.Hands).Select(x => x.Key).Concat(_stats.Keys.Except(stats.Keys)).ToList();

            _stats = stats;
            IsLoaded = true;
            changed.ForEach(x => AnyStatRecordUpdated?.Invoke(new PlayerHandsData {Player = x}));
        }
    }
}
