using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Every player's hands and winnings from the players table, held in memory once loaded.
    /// </summary>
    public class PlayersRepository
    {
        private Dictionary<NicknameRoom, PlayerHandsData> _players = new Dictionary<NicknameRoom, PlayerHandsData>();
        private Task _loading = Task.CompletedTask;

        public string TableName => "players";

        public bool IsLoaded { get; private set; }

        /// <summary>
        /// Raised after a reload with the players whose hands were built or cleared since the last
        /// one (a cleared player with the row he had).
        /// </summary>
        public event Action<PlayerHandsData> AnyStatRecordUpdated;

        public event Action<int> PlayersCountChanged;

        public int PlayersCount => _players.Count;

        public int CashHandsCount { get; private set; }

        public int TourneyHandsCount { get; private set; }

        public bool CashHandsMoreThanTournaments => CashHandsCount > TourneyHandsCount;

        public int GetPlayersCount() => PlayersCount;

        public IEnumerable<PlayerHandsData> GetAllPlayers() => _players.Values;

        /// <summary>
        /// Null when the player has no built hands.
        /// </summary>
        public PlayerHandsData GetPlayer(NicknameRoom player)
        {
            return _players.TryGetValue(player, out var data) ? data : null;
        }

        public void LoadAsync()
        {
            _loading = Task.Run(Load);
        }

        public void WaitLoadingPlayers()
        {
            _loading.Wait();
        }

        /// <summary>
        /// Reads the table again and reports the players whose rows changed.
        /// </summary>
        public void Load()
        {
            var players = "SELECT nickname, room, winnings FROM players".ExecuteQuery(dr => new PlayerHandsData
                {
                    Player = new NicknameRoom {Nickname = dr.GetString(0), Room = (Rooms) dr.GetInt32(1)},
                    WinningsSummary = ((byte[]) dr[2]).Deserialize<PlayerWinningsSummary>()
                })
                .ToDictionary(x => x.Player);
            var changed = players.Values.Where(x => GetPlayer(x.Player)?.HandsCount != x.HandsCount).Concat(_players.Values.Where(x => !players.ContainsKey(x.Player))).ToList();
            var countChanged = players.Count != _players.Count;

            _players = players;
            CashHandsCount = players.Values.Sum(x => x.WinningsSummary.CashWinData.HandsCount);
            TourneyHandsCount = players.Values.Sum(x => x.WinningsSummary.TournamentsWinData.HandsCount);
            IsLoaded = true;

            changed.ForEach(x => AnyStatRecordUpdated?.Invoke(x));
            if (countChanged)
                PlayersCountChanged?.Invoke(players.Count);
        }

        /// <summary>
        /// Reads the stored players again, so a new screen starts from the stored state.
        /// </summary>
        public void ResetRefreshingState()
        {
            Load();
        }
    }
}
