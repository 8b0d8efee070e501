/*
 * Keeps per-period case and opportunity counts that can be serialized with protobuf and summed,
 * plus plain holders for a displayed stat value and for one player's flags. StatDataPeriodical
 * copies itself by building a new instance with the same dates and adding its own counts into it.
 */
using System;
using Common;
using ProtoBuf;

#pragma warning disable 1591

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class StatDataPeriodical : ICloneable<StatDataPeriodical>
    {
        [ProtoMember(1)]
        public ushort StartDate;

        [ProtoMember(2)]
        public ushort EndDate;

        [ProtoMember(3)]
        public ushort Cases;

        [ProtoMember(4)]
        public ushort Opps;

        /// <summary>
        /// Adds the other period's counts into this instance in place and returns this, so calls
        /// can be chained; the dates are left unchanged, and ushort sums wrap past 65535 in an
        /// unchecked context.
        /// </summary>
        public StatDataPeriodical AddData(StatDataPeriodical data)
        {
            Cases += data.Cases;
            Opps += data.Opps;

            return this;
        }

        public StatDataPeriodical Clone()
        {
            // The new instance starts with zero counts, so adding this copies Cases and Opps
            // exactly.
            return new StatDataPeriodical { StartDate = StartDate, EndDate = EndDate }.AddData(this);
        }
    }


    public class StatValue
    {
        public string ValueString;

        public double? Value;

        public int Cases;

        public int Opps;
    }

    public class DataModelModule
    {
        public void Initialize()
        {
        }
    }

    public class PlayerBaseStatsData
    {
        public String Nickname;
        public bool DidVpip;
        public bool DidPfr;
        public bool VpipOpp;
        public bool DidLimp;
        public bool LimpOpp;

    }
}
