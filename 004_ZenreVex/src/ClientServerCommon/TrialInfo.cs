using System;
using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    public class TrialInfo
    {
        [ProtoMember(1)]
        public bool IsActive;

        [ProtoMember(2)]
        public DateTime DateEnds;

        /// <summary>
        /// Whole days until DateEnds, 0 once it has passed.
        /// </summary>
        public int DaysLeft => Math.Max(0, (int)(DateEnds - DateTime.Now).TotalDays);
    }

    /// <summary>
    /// A subscription and its stake limits, in cents: the largest big blind for no-limit and
    /// limit cash games and the largest tournament buy-in.
    /// </summary>
    [ProtoContract]
    public class SubscriptionInfo
    {
        [ProtoMember(1)]
        public bool IsActive;

        [ProtoMember(2)]
        public DateTime DateEnds;

        [ProtoMember(3)]
        public double NlCashMaxBb;

        [ProtoMember(4)]
        public double LimCashMaxBb;

        [ProtoMember(5)]
        public double MaxBuyinInCents;

        [ProtoMember(6)]
        public bool IsBoundToNickname;

        /// <summary>
        /// The subscription opens the preflop charts of the popups that the players list opens.
        /// </summary>
        [ProtoMember(7)]
        public bool IsSymmetric;
    }
}
