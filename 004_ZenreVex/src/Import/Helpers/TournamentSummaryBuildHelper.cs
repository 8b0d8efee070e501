/*
 * Applies a parsed tournament summary to player statistics. After a license check, it stores the
 * tournament info through the repository, then fetches statistics for each qualifying player,
 * overwrites that player's summary for the tournament and records the finish in tournament
 * winnings. License data is cached in static fields shared by all instances. The OrCatch entry
 * point logs failures instead of throwing them.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using Gurock.SmartInspect;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Import.Helpers
{
	public class TournamentSummaryBuildHelper
	{
		#region Fields and constants

		private readonly IPsdForTournamentSummaryProvider psdProvider;
		private readonly TournamentInfoRepository tournamentInfoRepository;
		/// <summary>
		/// Cached once fetched. If no answer was available it stays null, so the next check asks
		/// again.
		/// </summary>
		private static ClientServerCommon.TrialInfo trialInfo;
		private static ClientServerCommon.SubscriptionInfo subscriptionInfo;

		#endregion

		public TournamentSummaryBuildHelper(IPsdForTournamentSummaryProvider psdProvider, TournamentInfoRepository tournamentInfoRepository)
		{
			this.psdProvider = psdProvider;
			this.tournamentInfoRepository = tournamentInfoRepository;
		}

		#region Events

		#endregion

		#region Public methods internal and virtual

		/// <summary>
		/// Any exception, including the empty-nickname one, is logged as a warning and swallowed.
		/// Players updated before the failure stay updated.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildTournamentSummaryOrCatch(TournamentSummaryParseData summaryData,
		                                          bool markPsdAsChangedByAutoImport = false)
		{
			try
			{
				BuildTournamentSummary(summaryData, markPsdAsChangedByAutoImport);
			}
			catch (Exception e)
			{
				LogSessions.Main.LogExceptionUnique("in BuildTournamentSummary", e, null, Level.Warning);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildTournamentSummary(TournamentSummaryParseData summaryData,
		                                   bool markPsdAsChangedByAutoImport = false)
		{
			string heroName = null;

			// Without a valid license nothing is stored or changed. The hero name is looked up per
			// room and may be null.
			if (CheckLicense(summaryData))
			{
				heroName = ConfigHeronames.I.GetSingleHeroname(summaryData.Room);
			}
			else
			{
				return;
			}

			//запоминаем инфо о турнире и сохраняем в репозиторий
			tournamentInfoRepository.ImportTournamentSummary(summaryData, out TournamentInfo tournamentInfo);

			// An empty or whitespace nickname throws and ends the loop, leaving earlier players
			// already updated.
			foreach (PlayerTournamentSummaryParseData playerData in summaryData.PlayerDatas)
			{
				if (string.IsNullOrWhiteSpace(playerData.Nickname))
				{
					throw new InvalidOperationException("Nickname can't be null");
				}

				// Statistics change for the hero flag, for any player in summaries of two or fewer
				// players, or for the configured hero name. They also change for everyone when no
				// hero name is set and the summary is flagged IsImportedFromPT4, and for all
				// players of a satellite.
				if (playerData.IsHero || summaryData.PlayerDatas.Count <= 2 || playerData.Nickname == heroName ||
				    (heroName == null && summaryData.IsImportedFromPT4) || summaryData.IsSatellite)
				{
					PlayerStatisticsData psd = psdProvider.GetPsd(playerData.Nickname, summaryData.Room, summaryData.TournamentId);
					psd.TournamentSummaries.OverwriteSummary(summaryData.TournamentId, playerData, summaryData.StartDate,
					                                         out PlayerTournamentSummary pts);

					// When OverwriteSummary returns a summary and the stored tournament has a
					// buy-in, that summary's prize minus bounties and its total investment (0 if
					// unknown) are rolled back first. Both values are converted from the
					// tournament currency to the winnings currency.
					if (pts != null && tournamentInfo != null && tournamentInfo.BuyIn.HasValue)
					{
						Currencies curFrom = tournamentInfo.Currency;
						Currencies curTo = psd.WinnningsSummary.TournamentsWinData.Currency;
						psd.WinnningsSummary.TournamentsWinData.RollbackTournament((pts.Prize - pts.Bounties).ConvertCurrencies(curFrom, curTo),
						                         (pts.TotalMoneyInvested(tournamentInfo) ?? 0).ConvertCurrencies(curFrom, curTo), 0);
					}

					// Cost is buy-in with rake times entries. For example, 1100 with 3 entries
					// records 3300. The prize is converted to the winnings currency as well.
					psd.WinnningsSummary.TournamentsWinData.OnFinishedTournament(playerData.Prize.ConvertCurrencies(summaryData.Currency,
					                                                         psd.WinnningsSummary.TournamentsWinData.Currency),
					             summaryData.BuyInWithRake.ConvertCurrencies(summaryData.Currency,
					                                                         psd.WinnningsSummary.TournamentsWinData.Currency) * playerData.EntriesCount);

					if (markPsdAsChangedByAutoImport)
					{
						psd.IsChangedByAutoImport = true;
					}

					// In a satellite the loop stops right after the hero's row, so players listed
					// later are not updated.
					if (summaryData.IsSatellite && playerData.Nickname == heroName)
					{
						return;
					}
				}
			}
		}

		#endregion

		#region Non-Public methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool CheckLicense(TournamentSummaryParseData summaryData)
		{
			// The decryptor is needed to read both the trial answer and the subscription answer.
			var decryptor = global::Common.Workflow.Get<ClientServerCommon.IEncryptedMessageSender>().Decryptor;

			if (trialInfo == null)
			{
				trialInfo = LicenseProvider.TrialInfoAnswer?.TrialInfo(decryptor);
			}
			// An active trial whose end date is still ahead of local time allows any buy-in.
			if (trialInfo != null && trialInfo.IsActive && trialInfo.DateEnds > DateTime.Now)
			{
				return true;
			}

			if (subscriptionInfo == null)
			{
				subscriptionInfo = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(decryptor);
			}
			// Otherwise the summary's buy-in must not exceed the subscription cap. For example, a
			// cap of 1100 accepts 1100 and rejects 1101. Without a subscription the check fails.
			return subscriptionInfo != null ? summaryData.BuyIn <= subscriptionInfo.MaxBuyinInCents : false;
		}
		#endregion
	}
}
