/*
 * Checks that statistics built from hands survive a round trip through a real database, and that
 * importing, building and range research work on top of it. Each xUnit test gets a new instance,
 * so the constructor creates a database with a unique name and points the global server settings
 * and connection provider at it, and Dispose drops it again. Tests never see each other's rows.
 * The static Hand and Filter helpers give a heads-up preflop hand and a filter of "call or fold
 * against a raise". The tests feed these to PsdCache before reading the data back through the
 * database providers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Common.Database;
using Xunit;
using ZenreVex;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Statistics kept in PostgreSQL (the server .ci/run starts on 127.0.0.1:54329), each test in
    /// a database of its own that it drops.
    /// </summary>
    public class StatisticsDatabaseTests : IDisposable
    {
        private readonly ServerConnection _server = new ServerConnection {Host = "127.0.0.1", Port = 54329};
        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so the name stays a plain
        /// identifier.
        /// </summary>
        private readonly string _database = "calsalia_stats_" + Guid.NewGuid().ToString("N");

        public StatisticsDatabaseTests()
        {
            // The database must exist before the settings point at it. ConnectionProvider is
            // static, so from here on every database call in the process goes to this test's
            // database.
            DatabaseService.CreateDatabase(_server, _database);
            ConfigDbServer.I.SetCustomServer(_server, _database);
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
        }

        public void Dispose()
        {
            // xUnit calls Dispose after each test, even a failed one, so no test database is left
            // behind.
            PgDatabaseHelper.DropDatabase(_server, _database);
        }

        private static ActionInHand Act(string nickname, ActionTypes type, double amount = 0)
        {
            // Street is fixed to Preflop because the helper only builds preflop actions.
            return new ActionInHand {Nickname = nickname, Type = type, Amount = amount, Street = Streets.Preflop};
        }

        /// <summary>
        /// Heads-up, blinds 0.5/1: Zed on the button raises, Amy calls or folds.
        /// </summary>
        internal static Hand Hand(int number, DateTime date, bool amyCalls)
        {
            // Game type option 2 is the id the tests read back with GetGameTypeData(2) and the id
            // the range report is built for.
            var hand = new Hand
            {
                Room = Rooms.PokerStars, HhFormatRoom = Rooms.PokerStars, GameNumber = number, IdInDatabase = number, DatePlayed = date,
                TableSize = 6, SBAmount = 0.5, BBAmount = 1, GameTypeOption = new GameTypeOption {Id = 2}
            };
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Zed", SeatNmb = 1, IsDealer = true, PostedSmallBlindFirst = true, PostedSmallBlindAmount = 0.5, InitialStacksize = 100});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Amy", SeatNmb = 2, PostedBigBlindFirst = true, PostedBigBlindAmount = 1, InitialStacksize = 100});
            // Amy's call of 2 adds to her posted big blind of 1, matching Zed's raise to 3. A fold
            // ends the hand preflop.
            var actions = new List<ActionInHand> {Act("Zed", ActionTypes.Raise, 3), Act("Amy", amyCalls ? ActionTypes.Call : ActionTypes.Fold, amyCalls ? 2 : 0)};
            hand.StreetDatas.Add(new StreetData {Street = Streets.Preflop, Actions = actions});
            // Only a called hand gets a flop, where both players check. This is the hand behind
            // WentToSdCases of 1 in the first test.
            if (amyCalls)
                hand.StreetDatas.Add(new StreetData {Street = Streets.Flop, StreetBoardCards = "2c7d9h".ReadCards(), Actions = new List<ActionInHand>
                {
                    new ActionInHand {Nickname = "Amy", Type = ActionTypes.Check, Street = Streets.Flop},
                    new ActionInHand {Nickname = "Zed", Type = ActionTypes.Check, Street = Streets.Flop}
                }});
            // Worked pots: called, 3 + 3 = 6. Folded, Zed's raise beyond Amy's blind is not
            // called, so the pot is 1 + 1 = 2.
            hand.FindPlayer(amyCalls ? "Amy" : "Zed").PotWonAtSd = amyCalls ? 6 : 2;
            return hand.Process(new RegHelper_EveryoneFish());
        }

        /// <summary>
        /// The row needs an opponent's raise (false), followed by the player's own action of the
        /// given type (true). Facing the raise gives the opportunity, and taking that action gives
        /// the case.
        /// </summary>
        internal static CompiledFilter Filter(int id, ActionTypes type)
        {
            var row = new ActionInFilterRow();
            row.Actions.Add(new ActionInFilter(ActionTypes.Raise, false));
            row.Actions.Add(new ActionInFilter(type, true));
            return CompiledFilter.Create(new Filter {Id = id},
                new[] {new KeyValuePair<Streets, List<ActionInFilterRow>>(Streets.Preflop, new List<ActionInFilterRow> {row})});
        }

        [Fact]
        public void BuiltStatisticsAreStoredAndReadBack()
        {
            var cache = new PsdCache();
            cache.AddHands(new[] {Hand(1, new DateTime(2026, 1, 1, 10, 0, 0), true), Hand(2, new DateTime(2026, 1, 1, 10, 5, 0), false)},
                new[] {Filter(1, ActionTypes.Call)});
            // Save writes the cache out. Everything below reads through PsdFromDatabaseProvider,
            // so it tests the stored data and not the cache.
            cache.Save();

            NicknameRoom amy = "Amy".ToNicknameRoom(Rooms.PokerStars);
            PlayerStatisticsData read = new PsdFromDatabaseProvider().GetPsd(amy);
            StatData callRaise = read.GetGameTypeData(2).GetStatData(1);
            Assert.Equal(2, read.GetGameTypeData(2).HandsCount);
            // Amy faced Zed's raise in both hands, so there are 2 opportunities. She called once,
            // giving 1 case, and that call is the hand that went on to the flop and showdown.
            Assert.Equal(1, callRaise.Cases);
            Assert.Equal(2, callRaise.Opportunities);
            Assert.Equal(1, callRaise.WentToSdCases);
            // There is one report row for each hand Amy played.
            Assert.Equal(2, read.ReportData.CashDatas.Count);
            // Only the players of stored hands are listed. Bob never played, so GetPsd gives null
            // for him rather than empty data.
            Assert.Equal(new[] {amy, "Zed".ToNicknameRoom(Rooms.PokerStars)}, new PsdFromDatabaseProvider().GetPlayers());
            Assert.Null(new PsdFromDatabaseProvider().GetPsd("Bob".ToNicknameRoom(Rooms.PokerStars)));
        }
    
        /// <summary>
        /// The import folder's hands built (everyone a fish): Zed 33% VPIP / 33% PFR, Bob 50/50,
        /// Cid 0/0. Amy's rows have fish of up to 50% VPIP in the first two hands (Zed, Bob) and
        /// of 33% in the third (Zed, Cid); the hand plot shows each player's VPIP/PFR.
        /// </summary>
        [Fact]
        public void ThePlayersBaseStatsGiveTheFishVpipOfReportRowsAndTheHandPlotsFigures()
        {
            // Sorting the file paths makes the import order independent of the order the file
            // system lists them in.
            ImportHelper.ImportLightFromFiles(HandsFromFilesProvider.GetHhFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Import")).OrderBy(x => x),
                CancellationToken.None, new LightImportObserver(0), DateTime.MinValue);
            // Both instances go into the shared Workflow container before BuildStats runs. The
            // finally block unregisters the repository so it does not carry over into other tests.
            Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
            Workflow.RegisterInstance(new PlayersBaseStatsRepository());
            try
            {
                ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver(0));
                // The built hands are read back from the database by id before being fed to a
                // builder with no filters. That builder only fills base data and report rows.
                List<Hand> hands = new[] {1, 2, 3}.Select(HandsFromDatabaseProvider.GetHand).ToList();
                var amy = new PlayerStatisticsData();
                var builder = new StatsBuilder(new CompiledFilter[0]);
                hands.ForEach(x => builder.AddHand(x, p => p.Nickname == "Amy" ? amy : new PlayerStatisticsData()));

                // A MaxFishVpip of 40 to 100 keeps hands 1 and 2, whose fish reach 50%. It drops
                // hand 3, whose fish reach only 33%.
                Assert.Equal(new[] {1, 2}, amy.ReportData.CashDatas.Where(new ReportHandDataFilter {MaxFishVpip = new Range(40, 100)}.Hits).Select(x => x.HandId));
                PlayerHandPlotInfo zed = HandPlotInfo.FromHand(hands[0]).GetPlayer("Zed");
                // Rounding turns Zed's 33.3...% (one hand in three) into 33 for both figures.
                Assert.Equal(new[] {33.0, 33.0}, new[] {Math.Round(zed.Vpip), Math.Round(zed.Pfr)});
            }
            finally
            {
                Workflow.RegisterInstance<PlayersBaseStatsRepository>(null);
            }
        }

        [Fact]
        public void ARangeReportIsBuiltOverTheStoredPlayersSavedAndReadBack()
        {
            // Proto metadata and the range research module must be loaded before a report is
            // built. Game type 2 is only added when missing because ConfigGameTypes is a shared
            // singleton.
            ModelModule.LoadProtoMetadata();
            new RangeResearchModule().Init();
            if (ConfigGameTypes.I.FindGameType(2) == null)
                ConfigGameTypes.I.GameTypes.Add(new GameTypeOption {Id = 2});
            var cache = new PsdCache();
            cache.AddHands(new[] {Hand(1, new DateTime(2026, 1, 1, 10, 0, 0), true), Hand(2, new DateTime(2026, 1, 1, 10, 5, 0), false)},
                new[] {Filter(1, ActionTypes.Call)});
            cache.Save();

            var report = new RangeReport {Id = 5, Name = "Callers", GameTypeOptionId = 2};
            // The report covers both stored players, 2 hands each, giving 4 hands. Amy's one call
            // against the raise is the single case of filter 1.
            RangeReportResultData data = new RangeReportBuilder().BuildReport(report, CancellationToken.None);
            Assert.Equal(2, data.FoundPlayers.Count);
            Assert.Equal(4, data.Data.HandsCount);
            Assert.Equal(1, data.Data.GetStatData(1).Cases);

            var service = global::Common.Workflow.Get<IRangeResearchDbService>();
            service.SaveReport(new RangeReportResult {Header = new RangeReportResultHeader {Report = report, PlayersFound = 2}, Data = data});
            RangeReportResultHeader header = service.GetAllReportHeaders().Single();
            Assert.Equal("Callers", header.Report.Name);
            Assert.Equal(2, header.PlayersFound);
            RangeReportResultData read = service.GetReportData(5, 2, null);
            Assert.Equal(4, read.Data.HandsCount);
            // Opportunities stay 2 after the round trip: only Amy ever faced a raise.
            Assert.Equal(2, read.Data.GetStatData(1).Opportunities);
            Assert.Equal(data.FoundPlayers, read.FoundPlayers);

            // After the report is deleted, HasData for its id reports nothing stored.
            service.DeleteReport(5);
            Assert.False(service.HasData(5));
        }
    }
}
