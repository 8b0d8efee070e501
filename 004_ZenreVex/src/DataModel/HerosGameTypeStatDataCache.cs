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
        public override GameTypeStatData LoadItem(GameTypeStatDataKey statDataKey)
            => this.ConstructHero(null, ConfigGameTypes.I.FindGameType(statDataKey.GameTypeOptionId),
                statDataKey);

        private GameTypeStatData ConstructHero(
            GameTypeStatData gameTypeStatData,
            GameTypeOption gameType,
            GameTypeStatDataKey statDataKey)
        {
            if (gameType == null)
                return gameTypeStatData;

            // Psd must be set before the first lookup; the data is the hero's in this type.
            GameTypeStatData herosGameTypeData = this.Psd.GetHerosGameTypeData(new GameTypeStatDataKey(gameType.Id, statDataKey.Hero));
            List<GameTypeOption> list =
                ConfigGameTypes.I.GetSubtypes(gameType).ToList<GameTypeOption>();
            // A type with no subtypes asked for itself returns the hero's own data as it is,
            // which may be null; as a subtype it is added to the sum below.
            if (list.Count == 0 && gameTypeStatData == null)
                return herosGameTypeData;
            gameTypeStatData = gameTypeStatData ?? new GameTypeStatData();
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
