/*
 * A protobuf-stored filter over the player's actions in each hand. Hits tests one ReportHandData
 * condition by condition and returns false at the first that fails. A list sets a condition only
 * when it has entries, and a hand passes when its value equals, or starts with, any entry.
 * HitsAllHands and Equals let callers tell whether the filter is at its defaults or unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The player's actions a report keeps: the preflop spot he faced, his action rows on each
    /// street, the street of his all-in and the last street of the hand. An empty list or a null
    /// value sets no condition. A row matches a longer row of the same start, unless the row must
    /// be the player's last action on the street.
    /// </summary>
    [ProtoContract]
    public class ReportHandDataActionFilter : IEquatable<ReportHandDataActionFilter>
    {
        /// <summary>
        /// The allowed values; a hand passes when its facing spot is any one of them.
        /// </summary>
        [ProtoMember(1)]
        public List<PreflopActionFacing> PreflopActionFacing = new List<PreflopActionFacing>();
        [ProtoMember(2)]
        public List<PreflopActionRows> PreflopActionRows = new List<PreflopActionRows>();
        [ProtoMember(3)]
        public List<PostflopActionRows> FlopActionRows = new List<PostflopActionRows>();
        [ProtoMember(4)]
        public List<PostflopActionRows> TurnActionRows = new List<PostflopActionRows>();
        [ProtoMember(5)]
        public List<PostflopActionRows> RiverActionRows = new List<PostflopActionRows>();
        [ProtoMember(6)]
        public Streets? AllInStreet;
        [ProtoMember(7)]
        public Streets? LastStreet;
        [ProtoMember(8)]
        public PlayersCountOnFlop? PlayersCountOnFlop;
        /// <summary>
        /// These four flags switch the row test of their street from a prefix match to an exact
        /// match. They do nothing while that street's list is empty.
        /// </summary>
        [ProtoMember(9)]
        public bool IsLastPlayersActionOnStreetPreflop;
        [ProtoMember(10)]
        public bool IsLastPlayersActionOnStreetFlop;
        [ProtoMember(11)]
        public bool IsLastPlayersActionOnStreetTurn;
        [ProtoMember(12)]
        public bool IsLastPlayersActionOnStreetRiver;

        public bool Hits(ReportHandData data)
        {
            if (PreflopActionFacing.Count > 0 && !PreflopActionFacing.Contains(data.PreflopActionFacing))
                return false;

            // A one-action filter row matches a hand row that starts with that action and goes on.
            // With the preflop flag set, only an identical row passes.
            if (PreflopActionRows.Count > 0 && !PreflopActionRows.Any(x => IsLastPlayersActionOnStreetPreflop ? data.PreflopActionRow == x : data.PreflopActionRow.StartsWith(x)))
                return false;

            // HitsRows applies the same rule to the flop, turn and river.
            if (!HitsRows(FlopActionRows, data.FlopActionRow, IsLastPlayersActionOnStreetFlop) ||
                !HitsRows(TurnActionRows, data.TurnActionRow, IsLastPlayersActionOnStreetTurn) ||
                !HitsRows(RiverActionRows, data.RiverActionRow, IsLastPlayersActionOnStreetRiver))
                return false;

            if (AllInStreet.HasValue && data.AllInStreet != AllInStreet)
                return false;

            if (LastStreet.HasValue && data.LastStreet != LastStreet)
                return false;

            // This check returns its own result, so it must stay last; any check added after it
            // would be skipped whenever a player count is set.
            if (PlayersCountOnFlop.HasValue)
            {
                int count = (int)PlayersCountOnFlop.Value;
                // The enum's numeric value is compared with the hand's count: as a lower bound for
                // FourOrMore, as an exact count otherwise.
                return PlayersCountOnFlop == Poker.PlayersCountOnFlop.FourOrMore ? data.PlayersCountOnFlop >= count : data.PlayersCountOnFlop == count;
            }

            return true;
        }

        private static bool HitsRows(List<PostflopActionRows> rows, PostflopActionRows row, bool isLastAction)
        {
            // An empty list lets every row through.
            return rows.Count == 0 || rows.Any(x => isLastAction ? row == x : row.StartsWith(x));
        }

        public bool HitsAllHands()
        {
            // The last-action flags are left out because, with all lists empty, they change
            // nothing in Hits.
            return PreflopActionFacing.Count == 0 && PreflopActionRows.Count == 0 && FlopActionRows.Count == 0 &&
                   TurnActionRows.Count == 0 && RiverActionRows.Count == 0 && AllInStreet == null && LastStreet == null &&
                   PlayersCountOnFlop == null;
        }

        public bool Equals(ReportHandDataActionFilter other)
        {
            // SequenceEqual depends on order, so the same values in another order make the filters
            // unequal.
            return other != null &&
                   PreflopActionFacing.SequenceEqual(other.PreflopActionFacing) &&
                   PreflopActionRows.SequenceEqual(other.PreflopActionRows) &&
                   FlopActionRows.SequenceEqual(other.FlopActionRows) &&
                   TurnActionRows.SequenceEqual(other.TurnActionRows) &&
                   RiverActionRows.SequenceEqual(other.RiverActionRows) &&
                   AllInStreet == other.AllInStreet && LastStreet == other.LastStreet && PlayersCountOnFlop == other.PlayersCountOnFlop &&
                   IsLastPlayersActionOnStreetPreflop == other.IsLastPlayersActionOnStreetPreflop &&
                   IsLastPlayersActionOnStreetFlop == other.IsLastPlayersActionOnStreetFlop &&
                   IsLastPlayersActionOnStreetTurn == other.IsLastPlayersActionOnStreetTurn &&
                   IsLastPlayersActionOnStreetRiver == other.IsLastPlayersActionOnStreetRiver;
        }
    }
}
