/*
 * Keeps a player's report hands in two sorted sets, one for cash hands and one for tournament
 * hands, and merges new hands into them. Every mutating method takes LockObject before touching
 * either set, so callers that also lock on it see consistent sets. The merge methods return the
 * same instance so calls can be chained.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PlayerReportData
    {
        [ProtoMember(1)]
        public SortedSet<ReportHandData> CashDatas;

        [ProtoMember(2)]
        public SortedSet<ReportHandData> TourneysDatas;

        /// <summary>
        /// This field is not a ProtoMember; the constructor creates it, also on deserialization.
        /// </summary>
        public object LockObject;

        public PlayerReportData()
        {
            CashDatas = new SortedSet<ReportHandData>();
            TourneysDatas = new SortedSet<ReportHandData>();
            LockObject = new object();
        }

        /// <summary>
        /// Set union keeps a single copy of hands that compare equal under the sets' ordering; a
        /// null argument leaves both sets unchanged.
        /// </summary>
        public PlayerReportData Add(PlayerReportData reportData)
        {
            lock (LockObject)
            {
                if (reportData != null)
                {
                    CashDatas.UnionWith(reportData.CashDatas);
                    TourneysDatas.UnionWith(reportData.TourneysDatas);
                }

                return this;
            }
        }

        public PlayerReportData AddCashData(IEnumerable<ReportHandData> reportHandDatas)
        {
            lock (LockObject)
            {
                if(reportHandDatas != null)
                    CashDatas.UnionWith(reportHandDatas);

                return this;
            }
        }

        public PlayerReportData AddTourneyData(IEnumerable<ReportHandData> reportHandDatas)
        {
            lock (LockObject)
            {
                if (reportHandDatas != null)
                    TourneysDatas.UnionWith(reportHandDatas);

                return this;
            }
        }

        /// <summary>
        /// Routes one hand to the tournament set when IsTourney is true, otherwise to the cash set;
        /// a hand equal to one already stored is not added again.
        /// </summary>
        public void Add(ReportHandData reportHandData)
        {
            lock (LockObject)
            {
                if(reportHandData.IsTourney) TourneysDatas.Add(reportHandData);
                else CashDatas.Add(reportHandData);
            }
        }
    }
}
