using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Counts processed hands into the players' statistics: for each player of a hand, each
    /// filter's StatData in the hand's game type (and in the hero's data of that game type), his
    /// winnings, his tournament summary and the report row of the hand.
    /// </summary>
    public class StatsBuilder
    {
        private readonly List<CompiledFilter> _filters;

        public StatsBuilder(IEnumerable<CompiledFilter> filters)
        {
            _filters = filters.ToList();
        }

        /// <summary>
        /// Counts through every filter of the program.
        /// </summary>
        public static StatsBuilder OfProgramFilters()
        {
            var filters = global::Common.Workflow.Get<Model.Repository<Model.Filter>>()?.ListObjects ?? new List<Model.Filter>();
            return new StatsBuilder(filters.Select(CompiledFilter.FromFilter));
        }

        public void AddHand(Hand hand, Func<NicknameRoom, PlayerStatisticsData> getPsd)
        {
            var hsAnalyzer = new HandStrengthAnalyzer(hand);
            int gameTypeOptionId = hand.GameTypeOption?.Id ?? 0;
            PlayerInHand hero = hand.HasHero ? hand.HeroPlayer : null;

            foreach (PlayerInHand player in hand.Players)
            {
                PlayerStatisticsData psd = getPsd(player.Nickname.ToNicknameRoom(hand.Room));
                GameTypeStatData gameTypeData = psd.GetOrCreateGameTypeData(gameTypeOptionId);
                GameTypeStatData herosData = hero != null && hero != player
                    ? psd.GetOrCreateHerosGameTypeData(new GameTypeStatDataKey(gameTypeOptionId, hero.Nickname.ToNicknameRoom(hand.Room)))
                    : null;

                gameTypeData.HandsCount++;
                if (herosData != null)
                    herosData.HandsCount++;

                foreach (CompiledFilter filter in _filters)
                {
                    CheckFilterData checkData = FilterChecker.Check(hand, player, filter, hsAnalyzer);
                    if (!checkData.HitCaseOpp.Opp)
                        continue;

                    // A hand not stored (a live one) has no id to tell it apart from others by.
                    gameTypeData.GetOrCreateStatData(filter.Filter.Id).Update(checkData, true, hand.IdInDatabase == 0);
                    herosData?.GetOrCreateStatData(filter.Filter.Id).Update(checkData, true, hand.IdInDatabase == 0);
                }

                AddResults(psd, hand, player);
                psd.ReportData.Add(ReportHandData.FromPlayerInHand(hand, player));
            }
        }

        private static void AddResults(PlayerStatisticsData psd, Hand hand, PlayerInHand player)
        {
            PlayerWinningsSummary winnings = PlayerWinningsSummary.FromPlayerInHand(player, hand);
            psd.WinnningsSummary.CashWinData.Add(winnings.CashWinData);
            psd.WinnningsSummary.TournamentsWinData.Add(winnings.TournamentsWinData);

            if (!hand.IsTourney)
                return;

            long tournamentId = hand.TournamentInfo.TournamentId;
            psd.TournamentSummaries.UpdateHandsCountAndDates(hand);
            if (player.TournamentInfo.RebuysCount > 0)
                psd.TournamentSummaries.IncrementRebuys(tournamentId, player.TournamentInfo.RebuysCount);
            if (player.TournamentInfo.LeftTournament || player.TournamentInfo.Bounty > 0)
                psd.TournamentSummaries.UpdateSummary(tournamentId, player.TournamentInfo.LeftTournament ? player.TournamentInfo.Prize : 0,
                    player.TournamentInfo.LeftTournament ? player.TournamentInfo.Place : 0, player.TournamentInfo.Bounty);
        }
    }
}
