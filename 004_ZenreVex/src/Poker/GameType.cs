/*
 * Describes a game type as flags plus numeric ranges and an optional room, serialized with
 * protobuf. IsSubtypeOf asks whether this type is at least as narrow as another type used as a
 * filter. Hits asks whether a recorded Hand matches it. In both methods, a set flag or a set room
 * acts as a requirement, and ranges are tested with Range.Contains at a tolerance of 1e-05.
 */
using System;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ProtoBuf;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
	[ProtoContract]
	public class GameType : IEquatable<GameType>
	{
		[ProtoMember(1, IsRequired = true)]
		public bool IsHoldem { get; set; }
		[ProtoMember(2, IsRequired = true)]
		public bool IsOmaha { get; set; }
		[ProtoMember(3, IsRequired = true)]
		public bool IsNoLimit { get; set; }
		[ProtoMember(4, IsRequired = true)]
		public bool IsPotLimit { get; set; }
		[ProtoMember(5, IsRequired = true)]
		public bool IsLimit { get; set; }
		[ProtoMember(6, IsRequired = true)]
		public bool IsCash { get; set; }
		[ProtoMember(7, IsRequired = true)]
		public bool IsTourney { get; set; }
		[ProtoMember(9, IsRequired = true)]
		public bool IsZoom { get; set; }
		[ProtoMember(10, IsRequired = true)]
		public bool IsCap { get; set; }
		[ProtoMember(11, IsRequired = true)]
		public Range PlayersInHandRange { get; set; }
		[ProtoMember(12, IsRequired = true)]
		public Range BBAmountRange { get; set; }
		[ProtoMember(13, IsRequired = true)]
		public bool IsNoLimitOrPotLimit { get; set; }

		[ProtoMember(14, IsRequired = true)]
		public Range TableSizeRange { get; set; }
		[ProtoMember(15, IsRequired = true)]
		public bool HasStraddlePoster;
		[ProtoMember(16, IsRequired = true)]
		public Range AnteRange { get; set; }
		[ProtoMember(17)]
		public Rooms? Room;

		/// <summary>
		/// Builds a new instance on every read, with the holdem, cash and no-limit-or-pot-limit
		/// flags set to false.
		/// </summary>
		public static GameType Empty
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				return new GameType
				{
					IsHoldem = false,
					IsCash = false,
					IsNoLimitOrPotLimit = false
				};
			}
		}
		
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool Equals(GameType other)
		{
			// Compares the flags, the four ranges through Range.Equals, and Room; two null rooms
			// count as equal.
			return
				IsTourney == other.IsTourney &&
				PlayersInHandRange.Equals(other.PlayersInHandRange) &&
				TableSizeRange.Equals(other.TableSizeRange) &&
				IsNoLimit == other.IsNoLimit &&
				IsPotLimit == other.IsPotLimit &&
				IsLimit == other.IsLimit &&
				IsHoldem == other.IsHoldem &&
				IsOmaha == other.IsOmaha &&
				IsCash == other.IsCash &&
				IsZoom == other.IsZoom &&
				IsCap == other.IsCap &&
				BBAmountRange.Equals(other.BBAmountRange) &&
				HasStraddlePoster == other.HasStraddlePoster &&
				AnteRange.Equals(other.AnteRange) && 
				Room == other.Room;
		}
		
		/// <summary>
		/// Treats other as the wider type. Each kind flag set on other must also be set here, apart
		/// from no-limit-or-pot-limit, and flags set only here are allowed. For example, a no-limit
		/// holdem cash type with fitting ranges is a subtype of a plain holdem type.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool IsSubtypeOf(GameType other)
		{
			// A filter marked no-limit-or-pot-limit accepts a candidate that is marked either way,
			// plainly no-limit or plainly pot-limit.
			if (other.IsNoLimitOrPotLimit && !IsNoLimitOrPotLimit && !IsNoLimit && !IsPotLimit)
			{
				return false;
			}
			if ((other.IsNoLimit && !IsNoLimit) || (other.IsLimit && !IsLimit)
		    || (other.IsCash && !IsCash) || (other.IsTourney && !IsTourney))
			{
				return false;
			}
			if (other.IsHoldem && !IsHoldem)
			{
				return false;
			}
			if (other.IsOmaha && !IsOmaha)
			{
				return false;
			}
			if (other.IsCap)
			{
				if (!IsCap) return false;
			}
			if (other.IsPotLimit)
			{
				if (!IsPotLimit) return false;
			}
			if (other.IsZoom && !IsZoom)
			{
				return false;
			}
			// A straddle is required only when other requires one; otherwise this check passes.
			bool straddle = false;
			if (other.HasStraddlePoster)
			{
				straddle = HasStraddlePoster;
			}
			else
			{
				straddle = true;
			}
			// A null room on other matches any room, including none.
			if (other.Room.HasValue)
			{
				if (Room != other.Room)
				{
					return false;
				}
			}
			if (!straddle) return false;
			// Each range passes when other's range reports IsFrom2To10 (players, table size) or
			// IsZeroToInf (big blind, ante), or else contains this range.
			if (!(other.PlayersInHandRange.IsFrom2To10 || other.PlayersInHandRange.Contains(PlayersInHandRange, 1e-05)))
				return false;
			if (!(other.TableSizeRange.IsFrom2To10 || other.TableSizeRange.Contains(TableSizeRange, 1e-05)))
				return false;
			if (!(other.BBAmountRange.IsZeroToInf || other.BBAmountRange.Contains(BBAmountRange, 1e-05)))
				return false;
			if (!(other.AnteRange.IsZeroToInf || other.AnteRange.Contains(AnteRange, 1e-05)))
				return false;

			return true;
		}
		/// <summary>
		/// Returns false on the first mismatch. A holdem filter only excludes Omaha hands, and a
		/// cash filter only excludes tourney hands.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool Hits(Hand hand)
		{
			if ((IsCap && !hand.IsCap) ||
			    (IsZoom && !hand.IsZoom) ||
			    (IsNoLimit && (hand.IsLimit || hand.IsPotLimit)) ||
			    (IsPotLimit && !hand.IsPotLimit) ||
			    (IsLimit && !hand.IsLimit))
			{
				return false;
			}
			if (IsHoldem && hand.IsOmaha)
			{
				return false;
			}
			if (IsOmaha && !hand.IsOmaha)
			{
				return false;
			}
			// Player count and table size are always tested against the ranges here, with no
			// full-range shortcut.
			if ((IsCash && hand.IsTourney) || (IsTourney && !hand.IsTourney) || (!PlayersInHandRange.Contains(hand.Players.Count, 1e-05) || !TableSizeRange.Contains(hand.TableSize, 1e-05)))
				return false;
			if (HasStraddlePoster && !hand.HasStraddle)
				return false;
			if (!BBAmountRange.Contains(hand.BBAmount, 1e-05) || !AnteRange.Contains(hand.AnteInBb, 1e-05))
				return false;
			// A no-limit-or-pot-limit filter rejects limit or cap hands unless the hand is also
			// pot-limit.
			if ((IsNoLimitOrPotLimit && !hand.IsPotLimit&& (hand.IsLimit || hand.IsCap)))
				return false;
			// A set room must equal the hand's room; an unset room accepts any.
			if (Room.HasValue)
			{
				return hand.Room == Room.Value;
			}
			return true;
		}
	}

	public static class PokerHandsExtensions
	{
		/// <summary>
		/// Compares the enums' underlying integer values, so the result follows the declared order
		/// of PokerHands.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool LessThen(this PokerHands hand, PokerHands handToCompare)
		{
			return (int)hand < (int)handToCompare;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool MoreOrEqualThen(this PokerHands hand, PokerHands handToCompare)
		{
			return (int)hand >= (int)handToCompare;
		}
	}
}
