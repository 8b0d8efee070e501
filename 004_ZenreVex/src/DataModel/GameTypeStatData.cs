using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// A player's statistics in one game type: the hands counted and each filter's StatData by
    /// filter id.
    /// </summary>
    [ProtoContract]
    public class GameTypeStatData
    {
        [ProtoMember(1)]
        public int HandsCount;

        [ProtoMember(2)]
        public Dictionary<int, StatData> FiltersData = new Dictionary<int, StatData>();

        /// <summary>
        /// The filter's data, or null when no hand of the filter was counted.
        /// </summary>
        public StatData GetStatData(int filterId)
        {
            StatData statData;
            return FiltersData.TryGetValue(filterId, out statData) ? statData : null;
        }

        public StatData GetOrCreateStatData(int filterId)
        {
            StatData statData;
            if (!FiltersData.TryGetValue(filterId, out statData))
            {
                statData = new StatData();
                FiltersData.Add(filterId, statData);
            }

            return statData;
        }

        public int GetOpportunities(int filterId)
        {
            return GetStatData(filterId)?.Opportunities ?? 0;
        }

        /// <summary>
        /// Adds the other data in place; filters new here are cloned, so the other data stays
        /// unchanged.
        /// </summary>
        public GameTypeStatData AddData(GameTypeStatData other)
        {
            HandsCount += other.HandsCount;
            foreach (var pair in other.FiltersData)
            {
                StatData statData;
                if (FiltersData.TryGetValue(pair.Key, out statData))
                    statData.AddData(pair.Value);
                else
                    FiltersData.Add(pair.Key, pair.Value.Clone());
            }

            return this;
        }

        /// <summary>
        /// Joins the data of a subtype into this game type's figure.
        /// </summary>
        public GameTypeStatData CombineWith(GameTypeStatData other)
        {
            return AddData(other);
        }

        public GameTypeStatData Clone()
        {
            return new GameTypeStatData
            {
                HandsCount = HandsCount,
                FiltersData = FiltersData.ToDictionary(x => x.Key, x => x.Value.Clone())
            };
        }
    }
}
