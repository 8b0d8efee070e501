/*
 * Records a hand's game format (variant, betting structure, cash or tournament, zoom, cap, seat
 * counts and stakes) as a protobuf-net contract. FromHand fills it from a parsed hand, and Equals
 * compares two records. The two Hits overloads test whether a parsed hand or a table title matches
 * the record. In those tests a zero BBAmount matches any big blind, and a record without a
 * straddle places no limit on straddles.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Poker
{
    [ProtoContract]
    public class GameTypeInHand : IEquatable<GameTypeInHand>
    {
        /// <summary>
        /// IsRequired makes protobuf-net write this field even when it holds false, the default
        /// value.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool IsHoldem;
        [ProtoMember(2)]
        public bool IsOmaha;
        [ProtoMember(3)]
        public bool IsNoLimit;
        [ProtoMember(4)]
        public bool IsPotLimit;
        [ProtoMember(5)]
        public bool IsLimit;
        [ProtoMember(6)]
        public bool IsCash;
        [ProtoMember(7)]
        public bool IsTourney;
        [ProtoMember(8)]
        public bool IsZoom;
        [ProtoMember(9)]
        public bool IsCap;
        [ProtoMember(10)]
        public int PlayersInHand;
        [ProtoMember(11)]
        public int TableSize;
        [ProtoMember(12)]
        public double BBAmount;
        [ProtoMember(13)]
        public double? BuyIn;
        [ProtoMember(14)]
        public double? Straddle;

        public bool HasStraddle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
	        get
            {
                double? straddle = Straddle;
                // True only for a straddle above 0.001. For example, null gives false, 0.0005
                // gives false and 2.0 gives true.
                return straddle != null && straddle > 1E-3 ? straddle.HasValue : false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static GameTypeInHand FromHand(ParseAndProcess.Hand hand)
        {
            // IsHoldem, IsCash and IsNoLimit are derived here rather than read, so exactly one of
            // Holdem and Omaha is set. No-limit means neither pot limit nor limit. Straddle stays
            // null unless the hand reports one. PlayersInHand comes from ActivePlayersCount, while
            // Hits compares it with hand.Players.Count.
            var result = new GameTypeInHand
            {
                BBAmount = hand.BBAmount,
                BuyIn = hand.TournamentInfo?.BuyIn,
                IsCap = hand.IsCap,
                IsCash = !hand.IsTourney,
                TableSize = hand.TableSize,
                IsLimit = hand.IsLimit,
                IsTourney = hand.IsTourney,
                IsOmaha = hand.IsOmaha,
                IsZoom = hand.IsZoom,
                IsPotLimit = hand.IsPotLimit,
                IsHoldem = !hand.IsOmaha,
                IsNoLimit = !hand.IsPotLimit && !hand.IsLimit,
                PlayersInHand = hand.ActivePlayersCount,
                Straddle = hand.HasStraddle ? hand.Straddle : null
            };
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Equals(GameTypeInHand other)
        {
            // IsCash, IsTourney and TableSize take no part, so records that differ only there
            // compare equal. Doubles and nullable doubles match within 1e-6.
            return IsHoldem == other.IsHoldem &&
                IsOmaha == other.IsOmaha &&
                IsNoLimit == other.IsNoLimit &&
                IsPotLimit == other.IsPotLimit &&
                IsLimit == other.IsLimit &&
                IsZoom == other.IsZoom &&
                IsCap == other.IsCap &&
                PlayersInHand == other.PlayersInHand &&
                BBAmount.IsAlmostEqual(other.BBAmount, 1E-06) &&
                BuyIn.IsAlmostEqual(other.BuyIn, 1E-06) &&
                Straddle.IsAlmostEqual(other.Straddle, 1E-06);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(ParseAndProcess.Hand hand)
        {
            // BuyIn is compared with the hand's buy-in including rake, and a hand without
            // tournament info counts as 0. A null or zero BuyIn therefore matches such hands, and
            // it also matches any tournament paid in Points. For example, a BBAmount of 0 with a
            // null BuyIn matches every cash hand whose other flags agree.
            bool result = IsHoldem == !hand.IsOmaha && IsOmaha == hand.IsOmaha && IsNoLimit == (!hand.IsLimit && !hand.IsPotLimit) && IsPotLimit == hand.IsPotLimit && IsLimit == hand.IsLimit && IsCash == !hand.IsTourney && IsTourney == hand.IsTourney && IsZoom == hand.IsZoom && IsCap == hand.IsCap && PlayersInHand == hand.Players.Count && TableSize == hand.TableSize && (BBAmount.IsAlmostZero(1E-05) || BBAmount.IsAlmostEqual(hand.BBAmount, 1E-06)) && (BuyIn.GetValueOrDefault().IsAlmostEqual(hand.TournamentInfo?.BuyInWithRake ?? 0.0, 1E-06) || (BuyIn.GetValueOrDefault().IsAlmostZero(1E-05) && hand.TournamentInfo?.Currency == Currencies.Points));
            if (result)
            {
                // The straddle is checked only when this record has one above 0.001. A record
                // without a straddle matches hands with or without one.
                if (HasStraddle)
                {
                    result = hand.HasStraddle && hand.Straddle.IsAlmostEqual(Straddle.Value, 1E-06);
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Hits(ClientServerCommon.TableTitleData data)
        {
            // Title data carries no zoom, seat count, table size or straddle, so only the variant,
            // limit, cash or tournament and cap flags are compared first.
            bool result = IsHoldem == data.IsHoldem && IsOmaha == data.IsOmaha && IsNoLimit == (!data.IsLimit && !data.IsPotLimit) && IsPotLimit == data.IsPotLimit && IsLimit == data.IsLimit && IsCash == !data.IsTourney && IsTourney == data.IsTourney && IsCap == data.IsCap;
            if (result)
            {
                // A zero BBAmount acts as a wildcard here, as in the hand overload.
                if (!BBAmount.IsAlmostZero(1E-05))
                {
                    result &= BBAmount.IsAlmostEqual(data.BBAmount, 1E-06);
                }
                if (BuyIn.HasValue)
                {
                    // A null BuyIn matches any title. A set BuyIn is compared directly with
                    // BuyinInCents, so it must be held in the same unit.
                    result &= BuyIn.IsAlmostEqual(data.BuyinInCents, 1E-06);
                }
            }
            return result;
        }
    }
}
