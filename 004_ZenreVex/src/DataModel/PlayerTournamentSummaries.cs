/*
 * Keeps one summary per tournament id for a player and updates it from several sources under a
 * single lock. Parsed hands add hand counts and widen the date range, rebuy and prize events add
 * to the totals, and a parsed tournament summary overwrites place, prize and rebuys. Once a
 * summary has come from summary data, later prize and place updates are ignored and only bounties
 * still add up. Add merges another collection into this one, so results built separately can be
 * combined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	[ProtoContract]
	public class PlayerTournamentSummaries
	{
		[ProtoMember(1)]
		public Dictionary<long, PlayerTournamentSummary> Summaries;

		/// <summary>
		/// Guards every access to Summaries below, including the nested call from Add.
		/// </summary>
		private readonly object _lock = new object();

		public PlayerTournamentSummaries()
		{
			Summaries = new Dictionary<long, PlayerTournamentSummary>();
		}

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Summaries.Count; }
		}

		/// <summary>
		/// Return specific summary or null if not exists
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PlayerTournamentSummary GetSummary(long tournamentId)
		{
			lock (_lock)
			{
				return Summaries.GetValue(tournamentId);
			}
		}

		/// <summary>
		/// Get all summaries sorted by date (last date played first)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<PlayerTournamentSummary> GetAllSummartiesSortedDescending()
		{
			lock (_lock)
			{
				// The sort order comes entirely from PlayerTournamentSummaryComparer, reversed
				// here.
				return Summaries.Values.OrderByDescending(x => x, new PlayerTournamentSummaryComparer()).ToList();
			}
		}

		/// <summary>
		/// Get all summaries sorted by date (oldest date first)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<PlayerTournamentSummary> GetAllSummariesSorted()
		{
			lock (_lock)
			{
				return Summaries.Values.OrderBy(x => x, new PlayerTournamentSummaryComparer()).ToList();
			}
		}

		/// <summary>
		/// Takes a summary for tournament and increments rebuys count for it
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void IncrementRebuys(long tournamentId, int rebuysCount)
		{
			lock (_lock)
			{
				PlayerTournamentSummary playerTournamentSummary;
				if (Summaries.TryGetValue(tournamentId, out playerTournamentSummary))
				{
					// The count is cast to short, so each call adds to the stored rebuys instead
					// of replacing them.
					playerTournamentSummary.RebuysCount += (short) rebuysCount;
				}
				else
				{
					// A tournament seen first through a rebuy gets an entry holding only its id
					// and rebuy count.
					Summaries.Add(tournamentId, new PlayerTournamentSummary { TournamentId = tournamentId, RebuysCount = (short) rebuysCount});
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateSummary(long tournamentId, double prize, int place, double bounty)
		{
			lock (_lock)
			{
				PlayerTournamentSummary playerTournamentSummary;

				if (Summaries.TryGetValue(tournamentId, out playerTournamentSummary))
				{
					// Bounties are added before the ReceivedDataFromSummary check, so they keep
					// accumulating even after summary data has fixed the place and prize.
					if (!bounty.IsAlmostZero())
					{
						playerTournamentSummary.Prize += (float) bounty;
						playerTournamentSummary.Bounties += (float) bounty;
					}

					if (playerTournamentSummary.ReceivedDataFromSummary)
						return;

					// Place 0 means no place is known, so it does not overwrite a place already
					// stored.
					if (place != 0)
						playerTournamentSummary.Place = place;

					if (!prize.IsAlmostZero())
					{
						playerTournamentSummary.Prize += (float) prize;
					}
				}
				else
				{
					// For a new entry the bounty counts toward the prize too. For example, prize
					// 10 and bounty 2 store Prize 12 and Bounties 2.
					Summaries.Add(tournamentId, new PlayerTournamentSummary { TournamentId = tournamentId, Place = place, Prize = (float) (prize + bounty), Bounties = (float) bounty});
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OverwriteSummary(long tournamentId, PlayerTournamentSummaryParseData summaryData, DateTime? dateStart, out PlayerTournamentSummary oldSummary)
        {
            lock (_lock)
            {
	            oldSummary = null;

                PlayerTournamentSummary playerTournamentSummary;

                if (!Summaries.TryGetValue(tournamentId, out playerTournamentSummary))
                {
                    Summaries.Add(tournamentId, playerTournamentSummary = new PlayerTournamentSummary{ TournamentId = tournamentId });
                }
                else
                {
                    // The copy is taken before any change, so the caller gets the values as they
                    // were. It stays null when the tournament was not stored before.
                    oldSummary = playerTournamentSummary.Clone();
                }

                if (playerTournamentSummary.DateStart == default(DateTime) && dateStart.HasValue)
                {
                    playerTournamentSummary.DateStart = dateStart.Value;
                }

                playerTournamentSummary.Place = summaryData.Place;
                // Bounties gathered earlier through UpdateSummary are kept on top of the summary
                // prize. For example, a prize of 50 with 5 in bounties stores 55.
                playerTournamentSummary.Prize = (float)summaryData.Prize + playerTournamentSummary.Bounties; //bounties goes to the total prize
                // Entries include the first buy-in, so 3 entries give 2 rebuys.
                playerTournamentSummary.RebuysCount = (short)(summaryData.EntriesCount - 1);
                playerTournamentSummary.ReceivedDataFromSummary = true;
            }
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateHandsCountAndDates(Hand hand)
		{
			lock (_lock)
			{
				PlayerTournamentSummary playerTournamentSummary;

				if (Summaries.TryGetValue(hand.TournamentInfo.TournamentId, out playerTournamentSummary))
				{
					playerTournamentSummary.HandsCount++;
				}
				else
				{
					Summaries.Add(hand.TournamentInfo.TournamentId, new PlayerTournamentSummary
					{
						TournamentId = hand.TournamentInfo.TournamentId,
						HandsCount = 1,
						DateStart = hand.DatePlayed,
						DateEnd = hand.DatePlayed,
					});

					// The new entry already has both dates set from this hand, so the date
					// widening below is skipped.
					return;
				}

				// A default DateStart is treated as unset. Taking Min with the default value would
				// keep it forever.
				playerTournamentSummary.DateStart = playerTournamentSummary.DateStart != default(DateTime) ? DateTimeHelper.Min(playerTournamentSummary.DateStart, hand.DatePlayed) : hand.DatePlayed;
				playerTournamentSummary.DateEnd = DateTimeHelper.Max(playerTournamentSummary.DateEnd, hand.DatePlayed);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(PlayerTournamentSummaries summaries)
		{
			lock (_lock)
			{
				foreach (PlayerTournamentSummary summary in summaries.Summaries.Values)
				{
					// GetSummary takes the same lock again, and the lock can be entered again by
					// the thread that holds it.
					PlayerTournamentSummary playerTournamentSummary = GetSummary(summary.TournamentId);

					if (playerTournamentSummary != null)
					{
						playerTournamentSummary.Add(summary);
						continue;
					}

					// A copy is stored, so adding to it later leaves the other collection's entry as it was.
					Summaries.Add(summary.TournamentId, summary.Clone());
				}
			}
		}
	}
}
