/*
 * Describes which poker hands a report should include, as a set of optional conditions serialized
 * with protobuf-net. The constructor sets every range to its widest. Hits tests one ReportHandData
 * against each condition and returns false at the first that fails. HitsAllHands tells whether the
 * filter is still unrestricted, and Equals compares the conditions field by field. Booleans set to
 * false, zero position masks, null nullables and a 0–0 hour window mean a condition is not
 * applied.
 */
using System;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using ZenreVex.Poker.Entities;
using ProtoBuf;

namespace ZenreVex.DataView
{
    [ProtoContract]
    public class ReportHandDataFilter : IEquatable<ReportHandDataFilter>
    {
        /// <summary>
        /// ProtoMember numbers identify fields in stored data. They must stay unique and unchanged
        /// for previously saved filters to load.
        /// </summary>
        [ProtoMember(1)]
        public Rooms? Room;
        [ProtoMember(2)]
        public Range FishCount;
        [ProtoMember(3)]
        public Range BbAmount;
        [ProtoMember(4)]
        public bool IsZoom;
        [ProtoMember(5)]
        public bool IsCap;
        [ProtoMember(6)]
        public bool IsLimit;
        [ProtoMember(7)]
        public bool IsPotLimit;
        [ProtoMember(8)]
        public Range PlayersInHand;
        [ProtoMember(9)]
        public Range TableSize;
        [ProtoMember(10)]
        public Range InitialStacksize;
        [ProtoMember(11)]
        public bool? WentToShowdown;
        [ProtoMember(12)]
        public int? DistanceToFish;
        [ProtoMember(13)]
        public Range MaxFishVpip;
        [ProtoMember(14)]
        public bool IsNoLimit;
        [ProtoMember(15)]
        public bool IsHoldem;
        [ProtoMember(16)]
        public bool IsOmaha;
        [ProtoMember(17)]
        public Range CurrentSessionLengthMinutes;
        [ProtoMember(18)]
        public PreflopRangeHoldem PreflopRange;
        [ProtoMember(19)]
        public bool WonHand;
        [ProtoMember(20)]
        public bool SomeonePostedBlindsOutOfQueue;
        [ProtoMember(21)]
        public ReportHandDataActionFilter ActionFilter;
        [ProtoMember(22)]
        public Positions PlayerPositions;
        [ProtoMember(23)]
        public Positions PositionsOfFirstRaiser;
        [ProtoMember(24)]
        public bool IsInPositionFlop;
        [ProtoMember(25)]
        public bool IsOutOfPositionFlop;
        [ProtoMember(26)]
        public bool IsRegularTable;
        [ProtoMember(27)]
        public int DatePlayedHourLeft;
        /// <summary>
        /// IsRequired makes protobuf-net write this field even when it is 0.
        /// </summary>
        [ProtoMember(28, IsRequired = true)]
        public int DatePlayedHourRight;

        /// <summary>
        /// Null means don't care.
        /// </summary>
        [ProtoMember(29)]
        public bool? HasStraddle;

        /// <summary>
        /// This is a single shared mutable instance, so changing its fields changes it for every
        /// user.
        /// </summary>
        public static ReportHandDataFilter Default = new ReportHandDataFilter();

        /// <summary>
        /// Every range at its widest and no other condition: the filter keeps every hand.
        /// </summary>
        public ReportHandDataFilter()
        {
            FishCount = new Range(0, 10);
            BbAmount = Range.ZeroToInf;
            PlayersInHand = new Range(2, 10);
            TableSize = new Range(2, 10);
            InitialStacksize = Range.ZeroToInf;
            MaxFishVpip = Range.ZeroTo100;
            CurrentSessionLengthMinutes = Range.ZeroToInf;
            ActionFilter = new ReportHandDataActionFilter();
        }

        public bool Hits(ReportHandData data)
        {
            // A zero PlayerPositions mask accepts any position; otherwise the hand's position must
            // intersect it.
            if (!ActionFilter.Hits(data) || (PlayerPositions != 0 && !PlayerPositions.Intersect(data.Position)))
                return false;

            if (PositionsOfFirstRaiser != 0)
            {
                Positions? firstRaiserPosition = data.PositionOfFirstRaiser;
                // A hand where nobody raised first has no first-raiser position, so it fails
                // whenever this condition is set.
                if (!firstRaiserPosition.HasValue || !PositionsOfFirstRaiser.Intersect(firstRaiserPosition.Value))
                    return false;
            }

            if (IsInPositionFlop && !data.IsInPositionFlop ||
                IsOutOfPositionFlop && !data.IsOutOfPositionFlop)
                return false;

            // Room is compared only when it is set. Flag conditions such as IsZoom only require
            // the hand to have the flag and never reject a hand for having it.
            if (Room.HasValue && data.Room != Room.Value ||
                !FishCount.Contains(data.FishCount, 1e-5) ||
                !BbAmount.Contains(data.BbAmountInDollarsOrChips, 1e-5) ||
                (IsZoom && !data.IsZoom) ||
                (IsCap && !data.IsCap))
                return false;

            if (IsRegularTable && !data.IsRegularTable)
                return false;

            if (IsLimit && !data.IsLimit ||
                IsPotLimit && !data.IsPotLimit)
                return false;

            // No-limit is not read from the hand; it is inferred as neither limit nor pot-limit.
            if (IsNoLimit && (data.IsLimit || data.IsPotLimit))
                return false;

            // The starting stack is measured in big blinds: InitialStackSize 20000 with BBAmount
            // 200 gives 100.
            if (IsHoldem && data.IsOmaha ||
                IsOmaha && !data.IsOmaha ||
                !PlayersInHand.Contains(data.InitialPlayersCount, 1e-5) ||
                !TableSize.Contains(data.TableSize, 1e-5) ||
                !InitialStacksize.Contains(data.InitialStackSize / (double)data.BBAmount, 1e-5))
                return false;

            if (WentToShowdown.HasValue && data.WentToSd != WentToShowdown.Value)
                return false;

            // The vpip check applies only when MaxFishVpip.Overlaps(Range.ZeroTo100) is false. In
            // that case a hand without fish fails, since it has no fish vpip to test.
            if (!MaxFishVpip.Overlaps(Range.ZeroTo100, 1e-5))
            {
                if (data.FishCount <= 0)
                    return false;

                if (!MaxFishVpip.Contains(data.MaxFishVpip, 1e-5))
                    return false;
            }

            if (DistanceToFish.HasValue && !GetPlayerPositionWithDf(data.Position, data.FishPositions, data.InitialPlayersCount, data.FishCount, data.HasStraddle))
                return false;

            if (PreflopRange != null)
            {
                // The hole cards map to a cell of the preflop grid. A hand whose cards give no
                // cell fails; otherwise the cell's flag in PreflopRange.Range decides.
                int? modeCellNmb = data.HoleCardsCellNmb;
                if (!modeCellNmb.HasValue)
                    return false;

                if (!PreflopRange.Range[modeCellNmb.Value])
                    return false;
            }

            if (!HitsDatePlayedHour(data.Date))
                return false;

            // Straddle is the last condition, so when it is set its comparison is the result.
            if (HasStraddle.HasValue)
                return data.HasStraddle == HasStraddle.Value;

            return true;
        }

        /// <summary>
        /// The window compares only the hour of the date and is inclusive at both ends. Setting 0
        /// and 0 turns it off, so hour 0 alone cannot be selected. A left bound greater than the
        /// right wraps past midnight: 22 and 3 accept hours 22, 23, 0, 1, 2 and 3.
        /// </summary>
        public bool HitsDatePlayedHour(DateTime datePlayed)
        {
            if (DatePlayedHourLeft == 0 && DatePlayedHourRight == 0)
                return true;

            if (DatePlayedHourLeft > DatePlayedHourRight)
                return datePlayed.Hour >= DatePlayedHourLeft || datePlayed.Hour <= DatePlayedHourRight;

            return (DatePlayedHourLeft <= datePlayed.Hour) && (datePlayed.Hour <= DatePlayedHourRight);
        }

        /// <summary>
        /// Returns true only when each condition checked here is off or at its constructor value,
        /// which lets callers skip filtering. Ranges are compared with Overlaps at 1e-5 against a
        /// fresh default, and an empty PreflopRange counts as off.
        /// </summary>
        public bool HitsAllHands()
        {
            ReportHandDataFilter defaultFilter = new ReportHandDataFilter();

            if (!ActionFilter.HitsAllHands() || IsInPositionFlop)
                return false;

            if (IsOutOfPositionFlop ||
                Room != null ||
                PositionsOfFirstRaiser != 0 ||
                PlayerPositions != 0 ||
                !FishCount.Overlaps(defaultFilter.FishCount, 1e-5) ||
                !BbAmount.Overlaps(defaultFilter.BbAmount, 1e-5) ||
                !PlayersInHand.Overlaps(defaultFilter.PlayersInHand, 1e-5) ||
                !TableSize.Overlaps(defaultFilter.TableSize, 1e-5))
                return false;

            if (!InitialStacksize.Overlaps(defaultFilter.InitialStacksize, 1e-5) ||
                DistanceToFish != null ||
                !MaxFishVpip.Overlaps(defaultFilter.MaxFishVpip, 1e-5) ||
                WentToShowdown != null)
                return false;

            if (IsCap == true)
                return false;

            if (IsLimit || IsZoom || IsRegularTable || IsPotLimit || IsNoLimit)
                return false;

            // Session length is not tested by Hits but still counts here, because
            // ReportFilterHelper applies it.
            if (IsHoldem || IsOmaha || !CurrentSessionLengthMinutes.Overlaps(defaultFilter.CurrentSessionLengthMinutes, 1e-5))
                return false;

            if ((PreflopRange != null && !PreflopRange.IsEmpty) ||
                DatePlayedHourRight != 0 ||
                DatePlayedHourLeft != 0)
                return false;

            return HasStraddle == null;
        }

        //checks if the only fish at the table sits at the filter's distance from the player's position
        private bool GetPlayerPositionWithDf(Positions position, Positions notNullFishPositions, int playersAtTable, int fishCount, bool hasStraddle)
        {
            // With no fish seated, or more than one fish, the distance condition fails.
            if (notNullFishPositions == 0)
                return false;

            if (fishCount != 1)
                return false;

            // The distance can be at most half the players, using integer division: six players
            // allow -3 to 3, and seven also allow -3 to 3.
            if (Math.Abs(DistanceToFish.Value) > (playersAtTable / 2))
                return false;

            // The player's position is shifted around the table by the distance, taking the
            // straddle into account, and then tested against the fish mask.
            return (notNullFishPositions & position.GetPositionShifted(DistanceToFish.Value, playersAtTable, hasStraddle)) > 0;
        }

        /// <summary>
        /// Compares the same conditions HitsAllHands checks, using Equals on ranges rather than
        /// Overlaps. PreflopRange goes through static Equals, so two nulls count as equal.
        /// </summary>
        public bool Equals(ReportHandDataFilter other)
        {
            if (!ActionFilter.Equals(other.ActionFilter))
                return false;

            if (Room != other.Room ||
                IsInPositionFlop != other.IsInPositionFlop ||
                IsOutOfPositionFlop != other.IsOutOfPositionFlop ||
                PositionsOfFirstRaiser != other.PositionsOfFirstRaiser ||
                PlayerPositions != other.PlayerPositions)
                return false;

            if (!(FishCount.Equals(other.FishCount) &&
                 BbAmount.Equals(other.BbAmount) &&
                 (IsZoom == other.IsZoom) &&
                 (IsCap == other.IsCap) &&
                 (IsRegularTable == other.IsRegularTable) &&
                 (IsLimit == other.IsLimit) &&
                 (IsPotLimit == other.IsPotLimit) &&
                 PlayersInHand.Equals(other.PlayersInHand) &&
                 TableSize.Equals(other.TableSize) &&
                 InitialStacksize.Equals(other.InitialStacksize) &&
                 WentToShowdown == other.WentToShowdown &&
                 DistanceToFish == other.DistanceToFish &&
                 MaxFishVpip.Equals(other.MaxFishVpip) &&
                 (IsNoLimit == other.IsNoLimit)))
                return false;

            return IsHoldem == other.IsHoldem &&
                IsOmaha == other.IsOmaha &&
                CurrentSessionLengthMinutes.Equals(other.CurrentSessionLengthMinutes) &&
                Equals(PreflopRange, other.PreflopRange) &&
                DatePlayedHourRight == other.DatePlayedHourRight &&
                DatePlayedHourLeft == other.DatePlayedHourLeft &&
                (HasStraddle == other.HasStraddle);
        }
    }
}
