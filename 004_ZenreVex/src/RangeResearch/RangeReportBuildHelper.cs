/*
 * Builds a range report's inputs in two passes. FindPlayers lazily walks every stored player and
 * keeps those who pass each of the report's filters. CalculateStats replays every stored hand of
 * the game type and accumulates filter stats for a chosen set of players. FindPlayers yields
 * NicknameRoom values, the same kind CalculateStats takes as its players set. Both take an
 * IRegHelper from Workflow, falling back to RegHelper_EveryoneFish, and both report progress to an
 * optional observer and stop on cancellation.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    public static class RangeReportBuildHelper
    {
        /// <summary>
        /// The stored players the report takes: of its room, of its alias, regs or fish, with its
        /// colour marker, within its base stats ranges, and for whom its expression holds.
        /// </summary>
        public static IEnumerable<NicknameRoom> FindPlayers(RangeReport report, CancellationToken cancellationToken, IRangeReportBuildObserver observer)
        {
            // Null when the report has no alias, which turns off the alias check below.
            HashSet<NicknameRoom> aliasPlayers = report.AliasId != 0 ? new HashSet<NicknameRoom>(report.AliasId.GetEntityOrThrow<PlayerAlias>().Players) : null;
            IRegHelper regHelper = Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish();
            GameTypeOption gameType = ConfigGameTypes.I.FindGameType(report.GameTypeOptionId);
            PlayersBaseStatsRepository baseStats = null;
            // A missing or default range means no base stats filter, so the repository is loaded
            // only when the range narrows the players. A registered repository is reused,
            // otherwise a new one is loaded.
            if (!(report.BaseStatsRange?.IsDefault ?? true))
            {
                baseStats = Workflow.Get<PlayersBaseStatsRepository>();
                if (baseStats == null)
                    (baseStats = new PlayersBaseStatsRepository()).Load();
                // Player loading must finish before the range checks below read from the
                // repository.
                baseStats.WaitLoadingPlayers();
            }

            var psdProvider = new PsdFromDatabaseProvider {IgnoreReportData = true, PsdProtoModel = PlayerStatisticsData.RangeReseachTypeModel};
            // Lazy: each player is examined only when the caller pulls the next result, so the
            // filters and observer calls run during the caller's enumeration.
            foreach (NicknameRoom player in new PsdFromDatabaseProvider().GetPlayers())
            {
                // Cancelling ends the sequence quietly, so the caller gets the players found so
                // far.
                if (cancellationToken.IsCancellationRequested)
                    yield break;

                // Counted before any filter, so PlayersProcessedWhileFinding counts every stored
                // player looked at, not only those kept.
                observer?.OnFindingPlayerProcessed();
                if (report.Room.HasValue && player.Room != report.Room.Value)
                    continue;
                if (aliasPlayers != null && !aliasPlayers.Contains(player))
                    continue;
                // With neither flag set, the reg check is skipped. Otherwise a player is kept only
                // when IsReg matches report.IsReg; for example, IsFish alone keeps only players
                // IsReg does not call regs.
                if ((report.IsReg || report.IsFish) && regHelper.IsReg(player.Nickname, player.Room, gameType) != report.IsReg)
                    continue;
                // If no IColorMarkersProvider is registered, or the player has no marker set, the
                // null-propagated Id differs from the wanted Guid and the player is dropped.
                if (report.ColorMarkerId != System.Guid.Empty && Workflow.Get<IColorMarkersProvider>()?
                        .GetMarkerSetByUser(new PlayerAliasKey {SinglePlayer = player})?.Id != report.ColorMarkerId)
                    continue;
                // baseStats is non-null only when the range is set, so BaseStatsRange is not null
                // here.
                if (baseStats != null && !report.BaseStatsRange.Contains(baseStats.Get(player.Nickname, player.Room)))
                    continue;
                if (!string.IsNullOrWhiteSpace(report.Expression))
                {
                    GameTypeStatData data = psdProvider.GetPsd(player)?.GetGameTypeDataFull(report.GameTypeOptionId);
                    // A stat the player has no data for counts as 0. Any result other than boolean
                    // true drops the player, and a stat name that no filter has throws out of the
                    // enumeration.
                    if (!(StatisticalExpressionHelper.Evaluate(report.Expression,
                            filter => data?.GetStatData(filter.Id)?.StatValueDouble() ?? 0) is bool hits && hits))
                        continue;
                }

                observer?.OnPlayerFound();
                yield return player;
            }
        }

        /// <summary>
        /// Counts the stats over the stored hands of the game type, for the given players (every
        /// player when players is null).
        /// </summary>
        public static GameTypeStatData CalculateStats(List<Filter> stats, bool hitsAllPlayers, HashSet<NicknameRoom> players,
            IRangeReportBuildObserver observer, GameTypeOption gameType, CancellationToken cancellationToken)
        {
            observer?.OnCalculatingStatsStarted();
            var result = new GameTypeStatData();
            // Filters are compiled once and reused for every player of every hand.
            var filters = stats.Select(CompiledFilter.FromFilter).ToList();
            IRegHelper regHelper = Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish();
            // Every stored hand is read into memory up front, oldest first; its count lets the
            // observer show progress.
            List<HandHistoryFromDb> handHistories = "SELECT hand_id, hand_history FROM hands ORDER BY date_played"
                .ExecuteQuery(dr => new HandHistoryFromDb {HhDatabaseId = dr.GetInt32(0), Hh = dr.GetString(1)});
            if (observer != null)
                observer.HandsToProcess = handHistories.Count;

            foreach (HandHistoryFromDb handHistory in handHistories)
            {
                // Cancelling stops reading hands, but the stats found so far are still reported
                // and returned.
                if (cancellationToken.IsCancellationRequested)
                    break;

                Hand hand = Hand.FromHandHistory(new StringBuilder(handHistory.Hh)).Process(regHelper);
                hand.IdInDatabase = handHistory.HhDatabaseId;
                // Counted before the game type check, so progress also moves over hands that are
                // skipped.
                if (observer != null)
                    observer.HandsProcessed++;
                if (!gameType.GameType.Hits(hand))
                    continue;

                var hsAnalyzer = new HandStrengthAnalyzer(hand);
                foreach (PlayerInHand player in hand.Players)
                {
                    // players is read only when hitsAllPlayers is false, and must then be
                    // non-null.
                    if (!hitsAllPlayers && !players.Contains(player.Nickname.ToNicknameRoom(hand.Room)))
                        continue;

                    // HandsCount counts player-hands, not hands: a hand with three selected
                    // players adds 3.
                    result.HandsCount++;
                    foreach (CompiledFilter filter in filters)
                    {
                        CheckFilterData checkData = FilterChecker.Check(hand, player, filter, hsAnalyzer);
                        // Only hands where the player had the opportunity update the stat, so its
                        // cases and opportunities come from those hands alone.
                        if (checkData.HitCaseOpp.Opp)
                            result.GetOrCreateStatData(filter.Filter.Id).Update(checkData);
                    }
                }
            }

            // Each stat's totals go to the observer once, after all hands are done.
            foreach (StatData statData in result.FiltersData.Values)
                observer?.OnStatCaseOppsFound(statData.Cases, statData.Opportunities);
            observer?.OnCalculatingStatsCompleted();
            return result;
        }
    }
}
