using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ProtoBuf.Meta;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A hero's data in one game type: the player's figures in the hands the hero played.
    /// </summary>
    [ProtoContract]
    public class HerosGameTypeStatData
    {
        [ProtoMember(1)]
        public GameTypeStatDataKey Key;

        [ProtoMember(2)]
        public GameTypeStatData Data;
    }

    /// <summary>
    /// Everything counted for one player (or an alias of several): statistics per game type and
    /// per hero, winnings, tournament summaries and the report rows of his hands.
    /// </summary>
    [ProtoContract]
    public class PlayerStatisticsData
    {
        [ProtoMember(1)]
        public NicknameRoom Player;

        [ProtoMember(2)]
        public Dictionary<int, GameTypeStatData> GameTypeDatas = new Dictionary<int, GameTypeStatData>();

        [ProtoMember(3)]
        public List<HerosGameTypeStatData> HerosGameTypeDatas = new List<HerosGameTypeStatData>();

        [ProtoMember(4)]
        public PlayerWinningsSummary WinnningsSummary = new PlayerWinningsSummary();

        [ProtoMember(5)]
        public PlayerTournamentSummaries TournamentSummaries = new PlayerTournamentSummaries();

        [ProtoMember(6)]
        public PlayerReportData ReportData = new PlayerReportData();

        /// <summary>
        /// The accounts of an alias; null for a single player.
        /// </summary>
        public List<NicknameRoom> AliasPlayers;

        public int AliasId;

        /// <summary>
        /// Set when the auto import changed the data, so that it is stored again.
        /// </summary>
        public bool IsChangedByAutoImport;

        private GameTypeStatDataCache _gameTypeCache;
        private HerosGameTypeStatDataCache _herosGameTypeCache;

        private static RuntimeTypeModel _rangeReseachTypeModel;

        /// <summary>
        /// Reads only the player and his statistics per game type, leaving the winnings, summaries
        /// and report rows unread, which range research does not need.
        /// </summary>
        public static TypeModel RangeReseachTypeModel
        {
            get
            {
                if (_rangeReseachTypeModel == null)
                {
                    var model = RuntimeTypeModel.Create();
                    model.Add(typeof(PlayerStatisticsData), false).Add(1, nameof(Player)).Add(2, nameof(GameTypeDatas));
                    _rangeReseachTypeModel = model;
                }

                return _rangeReseachTypeModel;
            }
        }

        public GameTypeStatData GetGameTypeData(int gameTypeOptionId)
        {
            GameTypeStatData data;
            return GameTypeDatas.TryGetValue(gameTypeOptionId, out data) ? data : null;
        }

        public GameTypeStatData GetOrCreateGameTypeData(int gameTypeOptionId)
        {
            GameTypeStatData data;
            if (!GameTypeDatas.TryGetValue(gameTypeOptionId, out data))
            {
                data = new GameTypeStatData();
                GameTypeDatas.Add(gameTypeOptionId, data);
            }

            ClearCaches();

            return data;
        }

        /// <summary>
        /// The game type's own data joined with that of its subtypes.
        /// </summary>
        public GameTypeStatData GetGameTypeDataFull(int gameTypeOptionId)
        {
            return (_gameTypeCache ?? (_gameTypeCache = new GameTypeStatDataCache { Psd = this })).GetItem(gameTypeOptionId);
        }

        /// <summary>
        /// The hero's data in the game type joined with that in its subtypes.
        /// </summary>
        public GameTypeStatData GetHerosGameTypeDataFull(GameTypeStatDataKey key)
        {
            return (_herosGameTypeCache ?? (_herosGameTypeCache = new HerosGameTypeStatDataCache { Psd = this })).GetItem(key);
        }

        /// <summary>
        /// Forgets the joined figures once hands are added.
        /// </summary>
        private void ClearCaches()
        {
            _gameTypeCache?.Clear();
            _herosGameTypeCache?.Clear();
        }

        public GameTypeStatData GetHerosGameTypeData(GameTypeStatDataKey key)
        {
            return HerosGameTypeDatas.FirstOrDefault(x => x.Key.GameTypeOptionId == key.GameTypeOptionId && Equals(x.Key.Hero, key.Hero))?.Data;
        }

        public GameTypeStatData GetOrCreateHerosGameTypeData(GameTypeStatDataKey key)
        {
            var data = GetHerosGameTypeData(key);
            if (data == null)
            {
                data = new GameTypeStatData();
                HerosGameTypeDatas.Add(new HerosGameTypeStatData { Key = key, Data = data });
            }

            ClearCaches();

            return data;
        }

        public int GetHandsCount(int gameTypeOptionId)
        {
            return GetGameTypeDataFull(gameTypeOptionId)?.HandsCount ?? 0;
        }

        /// <summary>
        /// The game type (of the tournament or the cash ones) where the player has most hands, its
        /// subtypes' hands included; null when he has none there.
        /// </summary>
        public Model.GameTypeOption GetMajorGameType(bool isTourney)
        {
            return GameTypeDatas.Where(x => x.Value.HandsCount > 0)
                .Select(x => new { Option = Model.ConfigGameTypes.I.FindGameType(x.Key), HandsCount = GetHandsCount(x.Key) })
                .Where(x => x.Option?.GameType != null && x.Option.GameType.IsTourney == isTourney)
                .OrderByDescending(x => x.HandsCount)
                .FirstOrDefault()?.Option;
        }

        public bool HasCashDatas()
        {
            return WinnningsSummary.CashWinData.HandsCount > 0;
        }

        public bool HasTourneyDatas()
        {
            return WinnningsSummary.TournamentsWinData.HandsCount > 0;
        }

        /// <summary>
        /// Adds another player's statistics, winnings and summaries; his report rows too when
        /// withReportData is set.
        /// </summary>
        public PlayerStatisticsData AddData(PlayerStatisticsData other, bool withReportData)
        {
            foreach (var pair in other.GameTypeDatas)
                GetOrCreateGameTypeData(pair.Key).AddData(pair.Value);
            foreach (var herosData in other.HerosGameTypeDatas)
                GetOrCreateHerosGameTypeData(herosData.Key).AddData(herosData.Data);

            WinnningsSummary.CashWinData.Add(other.WinnningsSummary.CashWinData);
            WinnningsSummary.TournamentsWinData.Add(other.WinnningsSummary.TournamentsWinData);
            TournamentSummaries.Add(other.TournamentSummaries);

            if (withReportData)
                AddReportData(other);

            return this;
        }

        public PlayerStatisticsData AddReportData(PlayerStatisticsData other)
        {
            ReportData.Add(other.ReportData);
            return this;
        }
    }
}
