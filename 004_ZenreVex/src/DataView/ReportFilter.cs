/*
 * Two protobuf-stored filter records decide which hands and tournaments a report keeps. Each field
 * starts at a value that sets no condition, so "keeps everything" is tested by comparing against
 * those defaults. ReportFilter joins the hand filter, the tournament filter and a range on the
 * player's rebuys. Both types compare field by field, so two filters built apart are equal when
 * their settings match.
 */
using System;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What a report keeps: the hands (ReportHandDataFilter), and for tournaments the
    /// tournaments and the player's rebuys in them.
    /// </summary>
    [ProtoContract]
    public class ReportFilter : IEquatable<ReportFilter>
    {
        /// <summary>
        /// The ProtoMember numbers are the keys in saved filter files; renumbering one would read
        /// old files into the wrong field.
        /// </summary>
        [ProtoMember(1)]
        public ReportHandDataFilter ReportHandDataFilter = new ReportHandDataFilter();

        [ProtoMember(2)]
        public TournamentInfoFilter TournamentInfoFilter = new TournamentInfoFilter();

        [ProtoMember(3)]
        public Range RebuysRange = Range.ZeroToInf;

        public bool IsRebuysRangeDefault => RebuysRange.IsZeroToInf;

        public bool HitsAllHands()
        {
            // All three parts must be at their defaults; a filter that only narrows the rebuys
            // range still drops hands.
            return ReportHandDataFilter.HitsAllHands() && TournamentInfoFilter.HitsAllTournaments() && IsRebuysRangeDefault;
        }

        public bool Equals(ReportFilter other)
        {
            // Each part is compared by its own Equals, so equality goes by value, not by
            // reference.
            return other != null && ReportHandDataFilter.Equals(other.ReportHandDataFilter) &&
                   TournamentInfoFilter.Equals(other.TournamentInfoFilter) && RebuysRange.Equals(other.RebuysRange);
        }
    }

    /// <summary>
    /// The tournaments a report keeps; a range at its widest or a null room sets no condition.
    /// </summary>
    [ProtoContract]
    public class TournamentInfoFilter : IEquatable<TournamentInfoFilter>
    {
        [ProtoMember(1)]
        public Range BuyIn = Range.ZeroToInf;

        [ProtoMember(2)]
        public Rooms? Room;

        [ProtoMember(3)]
        public Range InitialStacksizeInBb = Range.ZeroToInf;

        [ProtoMember(4)]
        public Range TotalPlayers = Range.ZeroToInf;

        /// <summary>
        /// Unlike the other ranges, the table size defaults to 2 to 10, and HitsAllTournaments
        /// treats that as the widest setting.
        /// </summary>
        [ProtoMember(5)]
        public Range TableSize = new Range(2, 10);

        [ProtoMember(6)]
        public bool HasBounty;

        public bool Hits(TournamentInfo info)
        {
            // A tournament of unknown buy-in passes only while the buy-in range is at its widest;
            // with a range of 1 to 10 it is dropped. HasBounty false sets no condition, and true
            // asks for a bounty.
            return (info.BuyIn.HasValue ? BuyIn.Contains(info.BuyIn.Value) : BuyIn.IsZeroToInf) &&
                   (!Room.HasValue || info.Room == Room.Value) &&
                   TableSize.Contains(info.TableSize) &&
                   (!HasBounty || info.HasBounty);
        }

        public bool HitsAllTournaments()
        {
            // A freshly built filter holds the defaults, so changing a field initialiser above
            // changes what counts as keeping all tournaments.
            return Equals(new TournamentInfoFilter());
        }

        public bool Equals(TournamentInfoFilter other)
        {
            return other != null && BuyIn.Equals(other.BuyIn) && Room == other.Room && InitialStacksizeInBb.Equals(other.InitialStacksizeInBb) &&
                   TotalPlayers.Equals(other.TotalPlayers) && TableSize.Equals(other.TableSize) && HasBounty == other.HasBounty;
        }
    }
}
