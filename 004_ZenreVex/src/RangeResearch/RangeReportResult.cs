using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// A built report: its header and its data.
    /// </summary>
    public class RangeReportResult
    {
        public RangeReportResultHeader Header;
        public RangeReportResultData Data;
    }

    /// <summary>
    /// What is stored about a built report besides its data: the report, the counts of the
    /// build, and where the data is when it is kept as large objects.
    /// </summary>
    [ProtoContract]
    public class RangeReportResultHeader
    {
        public RangeReportResultHeader()
        {
        }

        public RangeReportResultHeader(RangeReport report, int playersFound, int playersProcessed, int playersLoaded,
            int handsProcessed, DateTime dateBuilt)
        {
            Report = report;
            PlayersFound = playersFound;
            PlayersProcessed = playersProcessed;
            PlayersLoaded = playersLoaded;
            HandsProcessed = handsProcessed;
            DateBuilt = dateBuilt;
        }

        [ProtoMember(1)]
        public RangeReport Report;

        [ProtoMember(2)]
        public bool IsSavedAsLargeObjects;

        [ProtoMember(3)]
        public List<uint> LargeObjectIds;

        [ProtoMember(4)]
        public int PlayersFound;

        [ProtoMember(5)]
        public int PlayersProcessed;

        [ProtoMember(6)]
        public int PlayersLoaded;

        [ProtoMember(7)]
        public int HandsProcessed;

        [ProtoMember(8)]
        public DateTime DateBuilt;

        /// <summary>
        /// Forgets the build: the report stays, its counts go.
        /// </summary>
        public void ClearData()
        {
            PlayersFound = PlayersProcessed = PlayersLoaded = HandsProcessed = 0;
            DateBuilt = default(DateTime);
        }
    }

    /// <summary>
    /// The players a report found and their statistics in its game type.
    /// </summary>
    [ProtoContract]
    public class RangeReportResultData
    {
        [ProtoMember(1)]
        public List<NicknameRoom> FoundPlayers = new List<NicknameRoom>();

        [ProtoMember(2)]
        public GameTypeStatData Data;

        public int PlayersFound => FoundPlayers.Count;

        /// <summary>
        /// The data in parts of filtersPerPart filters each; the first part keeps the players and
        /// the hands count.
        /// </summary>
        public IEnumerable<RangeReportResultData> SplitOn(int filtersPerPart)
        {
            var filters = Data.FiltersData.ToList();
            for (int i = 0; i < filters.Count; i += filtersPerPart)
            {
                yield return new RangeReportResultData
                {
                    FoundPlayers = i == 0 ? FoundPlayers : new List<NicknameRoom>(),
                    Data = new GameTypeStatData
                    {
                        HandsCount = i == 0 ? Data.HandsCount : 0,
                        FiltersData = filters.Skip(i).Take(filtersPerPart).ToDictionary(x => x.Key, x => x.Value)
                    }
                };
            }
        }

        public static RangeReportResultData FromSplittedData(List<RangeReportResultData> parts)
        {
            var result = new RangeReportResultData { Data = new GameTypeStatData() };
            foreach (var part in parts)
            {
                result.FoundPlayers.AddRange(part.FoundPlayers);
                result.Data.AddData(part.Data);
            }

            return result;
        }
    }
}
