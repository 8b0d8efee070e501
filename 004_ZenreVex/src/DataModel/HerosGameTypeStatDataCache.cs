using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Builds hero data for a game type on demand and merges in the data of its subtypes.
    /// </summary>
    public class HerosGameTypeStatDataCache : KeyValueCache<GameTypeStatDataKey, GameTypeStatData>
    {
        private PlayerStatisticsData psd;

        public PlayerStatisticsData Psd
        {
            get => this.psd;
            set => this.psd = value;
        }

        /// <summary>
        /// An unknown option id yields null, because ConstructHero returns the null it was given.
        /// </summary>
        private GameTypeStatData GameTypeStatDataCreation(GameTypeStatDataKey statDataKey)
            => this.ConstructHero(null, ConfigGameTypes.I.FindGameType(statDataKey.GameTypeOptionId),
                statDataKey);

        private GameTypeStatData ConstructHero(
            GameTypeStatData gameTypeStatData,
            GameTypeOption gameType,
            GameTypeStatDataKey statDataKey)
        {
            if (gameType == null)
                return gameTypeStatData;

            gameTypeStatData = gameTypeStatData ?? new GameTypeStatData();
            // Psd must be set before the first lookup.
            GameTypeStatData herosGameTypeData = this.Psd.GetHerosGameTypeData(statDataKey);
            List<GameTypeOption> list =
                ConfigGameTypes.I.GetSubtypes(gameType).ToList<GameTypeOption>();
            // A type with no subtypes returns the hero's own data as it is, which may be null, and
            // leaves gameTypeStatData untouched.
            if (list.Count == 0)
                return herosGameTypeData;
            if (herosGameTypeData != null)
                gameTypeStatData.CombineWith(herosGameTypeData);
            foreach (GameTypeOption gameTypeOption in list)
            {
                // Subtypes merge into the same gameTypeStatData through CombineWith. The return
                // value is not used.
                this.ConstructHero(gameTypeStatData, gameTypeOption, statDataKey);
            }

            return gameTypeStatData;
        }
    }
}
