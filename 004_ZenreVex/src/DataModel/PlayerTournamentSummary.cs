/*
 * Protobuf-serialized result of one tournament for a player: place, prize, bounties, rebuys, hand
 * count, and start and end times. Money figures combine with a TournamentInfo. Net won subtracts
 * the buy-in and rebuy cost from the prize, total invested adds them together, and the dollar
 * variants convert using the tournament's currency. Add merges another summary of the same
 * tournament into this one.
 */
using System;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class PlayerTournamentSummary
	{
		[ProtoMember(1)]
		public long TournamentId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(2)]
		public int Place { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(3)]
		public float Prize { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(4)]
		public float Bounties { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(5)]
		public short RebuysCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(6)]
		public DateTime DateStart { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(7)]
		public DateTime DateEnd { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(8)]
		public short HandsCount { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		[ProtoMember(9)]
		public bool ReceivedDataFromSummary { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public TimeSpan Duration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Unset or reversed times give zero rather than a negative span; equal start and
				// end also return zero.
				if (!(DateEnd > DateStart))
					return TimeSpan.Zero;
				return DateEnd - DateStart;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerTournamentSummary Clone()
		{
			// Copies all nine serialized properties. Each one is a value type, so the copy shares
			// nothing with the original.
			return new PlayerTournamentSummary
			{
				TournamentId = TournamentId,
				Place = Place,
				Prize = Prize,
				RebuysCount = RebuysCount,
				DateStart = DateStart,
				DateEnd = DateEnd,
				HandsCount = HandsCount,
				ReceivedDataFromSummary = ReceivedDataFromSummary,
				Bounties = Bounties
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double? NetWon(TournamentInfo info)
		{
			if (info == null)
				throw new ArgumentNullException("info");
			// Without a buy-in there is no net figure, so null is returned and callers pass it on.
			if (!info.BuyIn.HasValue)
				return null;

			// Example: prize 100, buy-in 10 and 2 rebuys at 5 give 100 - 10 - 2 * 5 = 80.
			double won = Prize - info.BuyIn.Value;
			double rebuys = RebuysCount;
			return won - rebuys * info.RebuyAmount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double? NetWonInDollar(TournamentInfo info)
		{
			// Dollar tournaments return NetWon unchanged. For other currencies the buy-in check
			// comes first, so the .Value below is never read from a null result.
			if (info.Currency == Currencies.Dollar)
				return NetWon(info);
			if (!info.BuyIn.HasValue)
				return null;
			return NetWon(info).Value.ToDollar(info.Currency);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double? TotalMoneyInvested(TournamentInfo info)
		{
			if (!info.BuyIn.HasValue)
				return null;

			double? buyIn = info.BuyIn;
			double rebuys = RebuysCount;
			// A null buy-in was ruled out above. Example: buy-in 10 with 3 rebuys at 5 gives 25.
			return buyIn + rebuys * info.RebuyAmount;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public double? TotalMoneyInvestedInDollar(TournamentInfo info)
		{
			if (!info.BuyIn.HasValue)
				return null;
			return TotalMoneyInvested(info).Value.ToDollar(info.Currency);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(PlayerTournamentSummary summary)
		{
			// A differing id throws before any field is changed, so a failed merge leaves this
			// summary intact.
			if (summary.TournamentId != TournamentId)
				throw new InvalidOperationException(String.Format("Trying to union two PlayerTournamentSummary with different TournamentId : {0}, {1}", TournamentId, summary.TournamentId));

			// Counts, money and Place are summed, and the time range widens to cover both
			// summaries. For example, 10:00–11:00 merged with 10:30–12:00 gives 10:00–12:00.
			RebuysCount += summary.RebuysCount;
			DateEnd = DateTimeHelper.Max(DateEnd, summary.DateEnd);
			DateStart = DateTimeHelper.Min(DateStart, summary.DateStart);
			Prize += summary.Prize;
			Place += summary.Place;
			HandsCount += summary.HandsCount;
			Bounties += summary.Bounties;
		}
	}
}
