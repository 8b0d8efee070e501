/*
 * Stores hand histories first and builds players' statistics from them later. The light import
 * (ImportLightFromFiles or ImportLightFromHh, both through Import) parses each text only far
 * enough for room, number and date, and inserts it into hands, skipping repeats. BuildStats takes
 * stored unbuilt hands and processes each one fully. Through SaveHand it adds each hand to every
 * player's row and marks the hand built, in one transaction, while also feeding PsdCache. Each
 * path sets its DatabaseService flag false while working, sets it true only when not cancelled,
 * and completes the observer at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Common;
using Common.Database;
using Npgsql;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// The import in two steps: the light import stores the hand histories as they are; building
    /// statistics reads, processes and counts the stored hands into the players' rows.
    /// </summary>
    public static class ImportHelper
    {
        public static void ImportLightFromFiles(IEnumerable<string> files, CancellationToken cancellationToken,
            LightImportObserver observer, DateTime minDatePlayed)
        {
            foreach (var file in files)
            {
                // Checked between files; Import checks again between hands, so a stop takes effect
                // inside the current file.
                if (cancellationToken.IsCancellationRequested)
                    break;
                Import(HandsFromFilesProvider.GetHandHistories(file), cancellationToken, observer, minDatePlayed);
                // Counted even when every hand in the file was refused or skipped, because the
                // base ProgressPercents measures files.
                observer.FilesImportedCount++;
            }

            // Import set the flag false; it becomes true only when the whole list ran without a
            // stop.
            DatabaseService.IsHandHistoryConstistent = !cancellationToken.IsCancellationRequested;
            observer.OnCompleted();
        }

        /// <summary>
        /// The same steps as ImportLightFromFiles for texts that come as HandHistoryFromDb rather
        /// than from files; FilesImportedCount is left untouched.
        /// </summary>
        public static void ImportLightFromHh(IEnumerable<HandHistoryFromDb> handHistories, CancellationToken cancellationToken,
            LightImportObserver observer, DateTime minDatePlayed)
        {
            Import(handHistories, cancellationToken, observer, minDatePlayed);
            DatabaseService.IsHandHistoryConstistent = !cancellationToken.IsCancellationRequested;
            observer.OnCompleted();
        }

        /// <summary>
        /// Builds each hand and adds it to its players' rows; a hand that fails is logged and
        /// left unbuilt. The repositories are reloaded at the end.
        /// </summary>
        public static void BuildStats(IEnumerable<HandHistoryFromDb> handHistories, CancellationToken cancellationToken,
            BuildStatsWorkerObserver observer)
        {
            observer.OnStarted();
            // Stays false after a cancel, or when an exception other than the two caught below
            // leaves the method.
            DatabaseService.IsPlayersPdiConsistent = false;
            var regHelper = Workflow.GetOrThrow<IRegHelper>();
            // The players' statistics (hands, winnings, report rows, and each filter's statistic).
            var psdCache = Workflow.Get<PsdCache>();
            // Filters are compiled once for the whole run; with no filter repository registered,
            // an empty list is used.
            var filters = (Workflow.Get<Repository<Filter>>()?.ListObjects ?? new List<Filter>()).Select(CompiledFilter.FromFilter).ToList();
            foreach (var hh in handHistories)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                try
                {
                    // Unlike the light import, the hand is processed as well, which needs the
                    // registered IRegHelper.
                    var hand = Hand.FromHandHistory(new StringBuilder(hh.Hh)).Process(regHelper);
                    hand.IdInDatabase = hh.HhDatabaseId;
                    // SaveHand commits before the cache is fed; if SaveHand throws, the hand stays
                    // unbuilt in the database and is never added to the cache.
                    SaveHand(hh.HhDatabaseId, hand);
                    psdCache?.AddHands(new[] {hand}, filters);
                    observer.OnHandBuilt();
                }
                catch (Exception e) when (e is HandParsingException || e is HandProcessingException)
                {
                    LogSessions.Import.LogException($"Hand {hh.HhDatabaseId} is not built", e);
                    observer.ErrorsCount++;
                }
            }

            // Saved once after the loop, including after a stop, so the hands built so far keep
            // their statistics.
            psdCache?.Save();
            DatabaseService.IsPlayersPdiConsistent = !cancellationToken.IsCancellationRequested;
            // Reloaded so the repositories read the player rows that SaveHand has just changed.
            Workflow.Get<PlayersRepository>()?.Load();
            Workflow.Get<PlayersBaseStatsRepository>()?.Load();
            observer.OnCompleted();
        }

        /// <summary>
        /// A text of another format is logged and skipped; a hand already stored counts as a
        /// duplicate.
        /// </summary>
        private static void Import(IEnumerable<HandHistoryFromDb> handHistories, CancellationToken cancellationToken,
            LightImportObserver observer, DateTime minDatePlayed)
        {
            // Set at the start of each call; the public callers set it again once the run ends.
            DatabaseService.IsHandHistoryConstistent = false;
            foreach (var hh in handHistories)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                Hand hand;
                try
                {
                    // Only parsing happens here, which is enough for room, number and date.
                    hand = Hand.FromHandHistory(new StringBuilder(hh.Hh));
                }
                catch (HandParsingException e)
                {
                    LogSessions.Import.LogException("Hand history is not imported", e);
                    observer.ErrorsCount++;
                    continue;
                }

                // Older hands are skipped without touching any counter.
                if (hand.DatePlayed < minDatePlayed)
                    continue;

                // ON CONFLICT makes a repeated (room, hand_number) insert nothing, so the
                // affected-row count tells a new hand from a duplicate. For example, a file of
                // three hands with one stored earlier adds 2 to HandsProcessedCount and 1 to
                // DuplicatesCount.
                var inserted = @"INSERT INTO hands (room, hand_number, date_played, hand_history) VALUES (@room, @number, @date, @hh)
                    ON CONFLICT (room, hand_number) DO NOTHING".ExecuteNonQuery(
                    new NpgsqlParameter("room", (int) hand.Room),
                    new NpgsqlParameter("number", hand.GameNumber.ToString()),
                    new NpgsqlParameter("date", NpgsqlTypes.NpgsqlDbType.Timestamp) {Value = hand.DatePlayed},
                    new NpgsqlParameter("hh", hh.Hh));
                if (inserted == 0)
                    observer.DuplicatesCount++;
                else
                    observer.HandsProcessedCount++;
            }
        }

        /// <summary>
        /// Adds one built hand to each of its players' rows and marks the hand's row built.
        /// </summary>
        private static void SaveHand(int handId, Hand hand)
        {
            // The preflop actions are read once for all players, to decide PFR below.
            var preflop = hand.GetStreetData(Streets.Preflop).Actions;
            // One transaction per hand: the player rows, the tournament info and the is_built mark
            // commit together or not at all.
            using (var connection = ConnectionProvider.GetOpenConnection())
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var player in hand.Players)
                {
                    var nickname = new NpgsqlParameter("nickname", player.Nickname);
                    var room = new NpgsqlParameter("room", (int) hand.Room);
                    var handsData = new PlayerHandsData {WinningsSummary = PlayerWinningsSummary.FromPlayerInHand(player, hand)};
                    // FOR UPDATE locks the player's row until commit, so the winnings read here
                    // are not changed before they are written back. When there is no row, the
                    // result is null and this hand's summary is written alone.
                    var stored = connection.ExecuteQuery("SELECT winnings FROM players WHERE nickname = @nickname AND room = @room FOR UPDATE",
                        dr => ((byte[]) dr[0]).Deserialize<PlayerWinningsSummary>(), nickname, room).FirstOrDefault();
                    if (stored != null)
                        handsData = new PlayerHandsData {WinningsSummary = stored}.Add(handsData);
                    // PFR means any preflop raise by this nickname; VPIP comes from the processed
                    // player.
                    var didPfr = preflop.Any(x => x.Nickname == player.Nickname && x.Type == ActionTypes.Raise);
                    // A new player starts with hands at 1; an existing one is incremented. For
                    // example, a player at 10 hands and 3 vpip_hands who put money in voluntarily
                    // goes to 11 and 4.
                    connection.ExecuteNonQuery(@"INSERT INTO players (nickname, room, winnings, hands, vpip_hands, pfr_hands) VALUES (@nickname, @room, @winnings, 1, @vpip, @pfr)
                        ON CONFLICT (nickname, room) DO UPDATE SET winnings = @winnings, hands = players.hands + 1,
                        vpip_hands = players.vpip_hands + @vpip, pfr_hands = players.pfr_hands + @pfr",
                        new NpgsqlParameter("nickname", player.Nickname),
                        new NpgsqlParameter("room", (int) hand.Room),
                        new NpgsqlParameter("winnings", handsData.WinningsSummary.SerializeToBytes()),
                        new NpgsqlParameter("vpip", player.DidVpip ? 1 : 0),
                        new NpgsqlParameter("pfr", didPfr ? 1 : 0));
                }

                // Saved on the same connection, so it takes part in the hand's transaction.
                if (hand.IsTourney && hand.TournamentInfo != null)
                    new TournamentInfoRepository().Save(connection, hand.TournamentInfo);
                // Marks the row whose hand_id equals the given id, so the hand is no longer listed
                // as unbuilt.
                connection.ExecuteNonQuery("UPDATE hands SET is_built = true WHERE hand_id = @id", new NpgsqlParameter("id", handId));
                transaction.Commit();
            }
        }
    }
}
