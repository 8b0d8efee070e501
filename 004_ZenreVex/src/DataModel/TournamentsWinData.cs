/*
 * Totals tournament results for a player: prizes, bounties, buy-ins, counts and a
 * return-per-buy-in sum from which ROI is derived. Results come in one at a time, as a finished
 * tournament, a bounty or a rebuy, or as a whole PlayerTournamentSummary converted into one
 * currency. RollbackTournament takes one result back out, and Add merges two totals. Money only
 * counts when the buy-in is positive, while the tournament counts still change.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class TournamentsWinData
    {
	    [ProtoMember(1)]
	    public double Prizes { get; private set; }

	    [ProtoMember(2)]
	    public double Bounties { get; set; }

	    [ProtoMember(3)]
	    public double BuyIns { get; private set; }

	    [ProtoMember(4)]
	    public int CompletedTournamentsCount { get; private set; }

	    [ProtoMember(5)]
	    public int HandsCount { get; set; }

	    [ProtoMember(7)]
	    public int BuyinsCount { get; private set; }

		[ProtoMember(8)]
		public double ReturnedBuyinsCount { get; private set; }

		/// <summary>
		/// ReturnedBuyinsCount sums prize divided by buy-in for each tournament. For example,
		/// buy-ins of 10 winning 30 and 0 give 3 over 2 buy-ins, which is an ROI of 0.5.
		/// </summary>
		public double Roi => (ReturnedBuyinsCount - BuyinsCount) / BuyinsCount;

		/// <summary>
		/// The currency is read from configuration on every access and is not serialized.
		/// </summary>
		public Currencies Currency => Config.ConfigCurrencies.I.MainCurrency;

		/// <summary>
		/// With no buy-ins counted, Roi is 0/0, which is NaN, and it is shown as 0 percent.
		/// </summary>
		public double RoiInPercents => !double.IsNaN(Roi) ? Roi * 100 : 0;
		public double NetWon => Prizes - BuyIns;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnFinishedTournament(double prize, double buyIn)
	    {
		    if (buyIn > 0)
		    {
			    Prizes += prize;
			    BuyIns += buyIn;

			    // Each result adds its own multiple of the buy-in, so tournaments with different
			    // stakes weigh the same in ROI.
			    ReturnedBuyinsCount += prize / buyIn;
		    }

		    CompletedTournamentsCount++;
		    BuyinsCount++;
	    }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RollbackTournament(double prize, double buyInSum, double bounties)
	    {
		    if (buyInSum > 0)
		    {
			    Prizes -= prize;
			    BuyIns -= buyInSum;

			    // Subtracts the same ratio that was added for this result. This needs the same
			    // prize and buy-in that were used when it was added.
			    ReturnedBuyinsCount -= prize / buyInSum;

				Bounties -= bounties;
		    }

		    CompletedTournamentsCount--;
		    BuyinsCount--;
	    }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddBounty(double bounty, double buyIn)
	    {
		    if (buyIn > 0)
		    {
			    Prizes += bounty;

			    // A bounty raises the return sum without adding a buy-in, so ROI goes up.
			    ReturnedBuyinsCount += bounty / buyIn;

			    Bounties += bounty;
		    }
	    }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDidRebuy(double rebuyAmount, int rebuysCount)
		{
			if (rebuysCount > 0)
			{
				if (rebuyAmount > 0)
				{
				    BuyIns += rebuyAmount;

					// Each rebuy counts as another buy-in, so rebuys lower the return per buy-in.
					BuyinsCount += rebuysCount;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(TournamentsWinData data)
		{
			Bounties += data.Bounties;
			CompletedTournamentsCount += data.CompletedTournamentsCount;
			BuyinsCount += data.BuyinsCount;
			HandsCount += data.HandsCount;

			Prizes += data.Prizes;

			BuyIns += data.BuyIns;
			ReturnedBuyinsCount += data.ReturnedBuyinsCount;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public TournamentsWinData Add(PlayerTournamentSummary summary, TournamentInfo tournamentInfo, Currencies currency)
		{
			if (summary == null)
				throw new ArgumentNullException(nameof(summary));

			if (tournamentInfo == null)
				throw new ArgumentNullException(nameof(tournamentInfo));

			float prize = summary.Prize.ConvertCurrencies(tournamentInfo.Currency, currency);
			float bounties = summary.Bounties.ConvertCurrencies(tournamentInfo.Currency, currency);
			// A missing invested amount becomes 0, so its prize is left out of the money totals,
			// while the tournament and its hands are still counted.
			double buyIn = (summary.TotalMoneyInvested(tournamentInfo) ?? 0).ConvertCurrencies(tournamentInfo.Currency, currency);

			if (buyIn > 0)
			{
				Prizes += prize;
				BuyIns += buyIn;

				ReturnedBuyinsCount += prize / buyIn;

				Bounties += bounties;
			}

			CompletedTournamentsCount++;
			BuyinsCount++;
			HandsCount += summary.HandsCount;

			// Returns this instance so calls can be chained, for example when folding over many
			// summaries.
			return this;
		}

		public TournamentsWinData Clone()
	    {
		    return new TournamentsWinData
		    {
			    Prizes = Prizes,
			    Bounties = Bounties,
			    BuyIns = BuyIns,
			    CompletedTournamentsCount = CompletedTournamentsCount,
			    HandsCount = HandsCount,
			    BuyinsCount = BuyinsCount,
			    ReturnedBuyinsCount = ReturnedBuyinsCount
		    };
		}
    }
}
