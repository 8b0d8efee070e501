/*
 * Describes one bet sizing rule that protobuf-net can serialize: an action type and hand stage, an
 * optional amount range, flags saying what the amount is measured against, and all-in constraints.
 * The chaining setters change this same instance and return it. SetInBB and SetToPrevAction also
 * switch off ToPot. Equals compares the fields one by one, and GetKey reduces the option to its
 * action type and hand stage.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Poker;

using ProtoBuf;

namespace ZenreVex.Model
{
	[ProtoContract]
	public class BetSizingOption : IEquatable< BetSizingOption >
	{
		/// <summary>
		/// The ProtoMember tag numbers define the wire format, so changing or reusing one stops
		/// older serialized data from reading correctly.
		/// </summary>
		[ProtoMember(1)]
        public int IdShort;

        [ProtoMember(2)]
        public String Description;

		/// <summary>
		/// With IsRequired, protobuf-net writes this member even when it holds its default value.
		/// </summary>
		[ProtoMember(3, IsRequired = true)]
		public ActionTypes ActionType;

		[ProtoMember(5, IsRequired = true)]
		public HandStage HandStage;

		[ProtoMember(6)]
		public Range AmountRange;

		[ProtoMember(7, IsRequired = true)]
		public Boolean ToPot;

		[ProtoMember(8)]
		public Boolean InBB;

		[ProtoMember(9)]
		public Boolean ToPrevAction;

		[ProtoMember(10)]
		public Range StacksizeToXRange;

		[ProtoMember(11)]
		public Boolean IsAllin;

		[ProtoMember(12)]
		public Boolean NotAllin;

		[ProtoMember(13)]
		public Boolean InM;

		[MethodImpl( MethodImplOptions.NoInlining )]
		public BetSizingOption WithAmountRange( Double left, Double right )
		{
			// Any earlier range is replaced.
			AmountRange = new Range( left, right );
			return this;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public BetSizingOption SetInBB( Boolean value = true )
		{
			// ToPot is cleared even when value is false.
			ToPot = false;
			InBB = value;
			return this;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public BetSizingOption SetToPrevAction( Boolean value = true )
		{
			ToPot = false;
			ToPrevAction = value;
			return this;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public BetSizingOption WithStackToPrevAction( Double from, Double to )
		{
			// Unlike SetToPrevAction, this leaves ToPot as it was.
			ToPrevAction = true;
			StacksizeToXRange = new Range( from, to );
			return this;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public bool Equals(BetSizingOption other)
		{
			// The ranges go through the static object.Equals, so two null ranges count as equal;
			// InM is not compared.
			return other.IdShort == IdShort && other.Description == Description && other.ActionType == ActionType && other.HandStage == HandStage
				&& Equals(other.AmountRange, AmountRange) && other.ToPot == ToPot && other.InBB == InBB && other.ToPrevAction == ToPrevAction
				&& Equals(other.StacksizeToXRange, StacksizeToXRange) && other.IsAllin == IsAllin && other.NotAllin == NotAllin;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public BetSizingOptionKey GetKey()
		{
			// Options that differ only in amounts or flags produce equal keys.
			BetSizingOptionKey result = new BetSizingOptionKey
			{
				ActionType = ActionType
			};

			result.HandStage = HandStage;

			return result;
		}
	}
}
