/*
 * Runs the database loader, the hand import, the stat building and the player queries against a
 * live PostgreSQL server. The constructor gives each test its own database name, points
 * ConfigDbServer.I at it as a custom server and registers the Workflow instances. Dispose drops
 * that database. Tests that want the loader's bundled-server path switch ConfigDbServer.I over,
 * because the loader decides from that shared singleton. A typical test creates the database,
 * imports the Data/Import files, builds the stats and then asks the repositories. It therefore
 * registers the repositories before BuildStats runs.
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
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Runs against the PostgreSQL server that .ci/run starts on 127.0.0.1:54329, each test in a
    /// database of its own that it drops.
    /// </summary>
    [Collection("Working directory")]
    public class DatabaseTests : IDisposable
    {
        /// <summary>
        /// Where .ci/run puts initdb and pg_ctl for the tests (Debian's, run as postgres).
        /// </summary>
        private const string PgTools = "/var/lib/postgresql/calsalia-bin";

        /// <summary>
        /// The hand files shipped beside the test binaries. They are imported in name order, so
        /// that the row order and the counts are the same on every run.
        /// </summary>
        private static readonly string ImportFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Import");
        /// <summary>
        /// The port of the cluster that .ci/run starts.
        /// </summary>
        private readonly ServerConnection _server = new ServerConnection {Host = "127.0.0.1", Port = 54329};
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own database name, which
        /// Dispose later drops.
        /// </summary>
        private readonly string _database = "calsalia_test_" + Guid.NewGuid().ToString("N");

        public DatabaseTests()
        {
            // The per-test database is the custom server by default. The bundled-path tests
            // override this with UseTheRunningClusterAsBundledServer.
            ConfigDbServer.I.SetCustomServer(_server, _database);
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            // Code under test that asks Workflow for an IRegHelper gets this instance.
            global::Common.Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
            // No store of another test (and its database) is filled by this one's import.
            global::Common.Workflow.RegisterInstance<PsdCache>(null);
            global::Common.Workflow.RegisterInstance<PlayersRepository>(null);
            global::Common.Workflow.RegisterInstance<PlayersBaseStatsRepository>(null);
        }

        public void Dispose()
        {
            // Only the per-test database is dropped here. The side database and the bundled
            // cluster are cleaned up by their own tests.
            PgDatabaseHelper.DropDatabase(_server, _database);
        }

        /// <summary>
        /// The cluster that .ci/run runs: a bundled server that is already up.
        /// </summary>
        private void UseTheRunningClusterAsBundledServer()
        {
            // Without the custom server, LoadDatabase takes the bundled branch, but against the
            // cluster already running.
            ConfigDbServer.I.IsUsingCustomServer = false;
            ConfigDbServer.I.BundledServerConnection = _server;
            ConfigDbServer.I.BundledDatabaseName = _database;
            ConfigDbServer.I.DataDirectory = "/var/lib/postgresql/calsalia-tests";
        }

        private class StatusObserver : ILoadStatusObserver
        {
            /// <summary>
            /// The statuses are kept in the order reported, so that a whole run can be compared
            /// with one array.
            /// </summary>
            public readonly List<string> Statuses = new List<string>();
            public void OnStatusChanged(string status) => Statuses.Add(status);
            public void OnConnectionLost() { }
            public void OnReconnected() { }
        }

        /// <summary>
        /// The database part of Loader.LoadAsync.
        /// </summary>
        private static void LoadDatabase(ILoadStatusObserver observer)
        {
            // LoadAsync may leave the custom server for the bundled one, so IsUsingCustomServer is
            // read only afterwards.
            DatabaseLoader.LoadAsync(observer).Wait();
            if (!ConfigDbServer.I.IsUsingCustomServer)
            {
                // On the bundled server, a database that exists but is not built, such as one
                // whose creation was cut off, is dropped, so that the next line makes it again
                // from scratch.
                if (PgDatabaseHelper.DatabaseExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection)
                    && !DatabaseService.IsBuilt(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName))
                    PgDatabaseHelper.DropDatabase(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName);
                DatabaseLoader.CreateDatabaseIfNotExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection, observer).Wait();
            }

            // The provider is set again after the loader, so that UpdateDatabase connects to
            // whichever server the loader settled on.
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            DatabaseService.UpdateDatabase();
        }

        /// <summary>
        /// The bundled server for real: a cluster made in a new data directory, started on a free
        /// port, the database created; the second run finds all of it and changes nothing.
        /// </summary>
        [Fact]
        public void LoaderCreatesTheDatabaseOnceAndASecondRunChangesNothing()
        {
            var root = Path.Combine(Path.GetTempPath(), "calsalia-" + Guid.NewGuid().ToString("N"));
            var workingDirectory = Environment.CurrentDirectory;
            // Port 0 makes the system pick a free port. The listener is stopped at once, so that
            // the bundled server can take that port.
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint) listener.LocalEndpoint).Port;
            listener.Stop();
            var bundled = new ServerConnection {Host = "127.0.0.1", Port = port};
            ConfigDbServer.I.IsUsingCustomServer = false;
            ConfigDbServer.I.BundledServerConnection = bundled;
            ConfigDbServer.I.BundledDatabaseName = _database;
            ConfigDbServer.I.DataDirectory = root + "-data";
            ConfigDbServer.I.PgsqlBinDirectory = PgTools;
            Directory.CreateDirectory(root);
            // The server writes its log beside the working directory (DatabaseLogFilesHelper).
            Environment.CurrentDirectory = root;
            try
            {
                var observer = new StatusObserver();

                LoadDatabase(observer);

                // The first run reports three steps: it makes the cluster, starts the server and
                // creates the database.
                Assert.Equal(new[] {"Initializing database cluster...", "Starting database server...", "Creating database..."}, observer.Statuses);
                Assert.True(DatabaseService.IsBuilt(bundled, _database));
                // Hands are imported between the two runs, so that the second run has data it must
                // keep.
                ImportFolderFiles();

                LoadDatabase(observer);

                // Still three statuses, so the second run reported no step.
                Assert.Equal(3, observer.Statuses.Count);
                // The three imported hands survived, so the database was neither dropped nor made
                // again.
                Assert.Equal(3, new UnbuiltHandsProvider().GetUnbuiltHandsCount());
                // The db_info version is still 1 after UpdateDatabase has run a second time.
                Assert.Equal(1, "SELECT version FROM db_info".ExecuteInt());
            }
            finally
            {
                Environment.CurrentDirectory = workingDirectory;
                // The pooled connections are closed before the server stops immediately, so that
                // nothing holds the data directory that is deleted next.
                Npgsql.NpgsqlConnection.ClearAllPools();
                System.Diagnostics.Process.Start(Path.Combine(PgTools, "pg_ctl"), $"stop -D \"{root}-data\" -m immediate").WaitForExit();
                Directory.Delete(root + "-data", true);
                Directory.Delete(root, true);
                // The server's log files lie in the temp folder with the root folder's name as
                // their prefix.
                foreach (var log in new DirectoryInfo(Path.GetTempPath()).GetFiles(Path.GetFileName(root) + "*"))
                    log.Delete();
            }
        }

        [Fact]
        public void AServerThatRefusesTheConnectionIsLeftForTheBundledServer()
        {
            UseTheRunningClusterAsBundledServer();
            // Nothing listens on port 1, so the connection to the custom server is refused.
            ConfigDbServer.I.SetCustomServer(new ServerConnection {Host = "127.0.0.1", Port = 1}, "refused");

            LoadDatabase(new StatusObserver());

            Assert.False(ConfigDbServer.I.IsUsingCustomServer);
            // Loading a fresh ConfigDbServer shows that the switch to the bundled server was
            // saved, not only kept in memory.
            Assert.False(new ConfigDbServer().Load().IsUsingCustomServer);
            Assert.True(DatabaseService.IsBuilt(_server, _database));
        }

        /// <summary>
        /// Zed 33% VPIP / 33% PFR (3 hands), Bob 50/50 (2), Amy 67/0 (3), Cid 0/0 (1), against
        /// the limits 40% VPIP and 20% PFR; a marker and a hero name win over the stats; an alias
        /// is what most of its hands say, a tie being a regular.
        /// </summary>
        [Fact]
        public void RegularsAreToldByTheirStatsMarkersHeroNamesAndAliasHands()
        {
            DatabaseService.CreateDatabase(_server, _database);
            // The import and BuildStats must come before the questions; the repository is
            // registered first so that BuildStats fills it.
            ImportFolderFiles();
            var repository = new PlayersBaseStatsRepository();
            global::Common.Workflow.RegisterInstance(repository);
            ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver(0));
            global::Common.Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider());
            var aliases = new Repository<PlayerAlias>();
            aliases.ListObjects.Add(new PlayerAlias {Id = 1, Players = {"Zed".ToNicknameRoom(Rooms.WinningPokerNetwork), "Bob".ToNicknameRoom(Rooms.WinningPokerNetwork)}});
            aliases.ListObjects.Add(new PlayerAlias {Id = 2, Players = {"Amy".ToNicknameRoom(Rooms.WinningPokerNetwork), "Cid".ToNicknameRoom(Rooms.WinningPokerNetwork)}});
            global::Common.Workflow.RegisterInstance(aliases);
            var gameType = new GameTypeOption {FishRegOption = {MaxVpip = 40, MinPfr = 20}};
            var regHelper = new RegHelper();

            // Against VPIP at most 40 and PFR at least 20, Zed (33/33) is a regular. Bob (VPIP 50)
            // and Amy (VPIP 67) are over the VPIP limit, and Cid's PFR 0 is under 20.
            Assert.Equal(new[] {true, false, false, false}, new[] {"Zed", "Bob", "Amy", "Cid"}.Select(x => regHelper.IsReg(x, Rooms.WinningPokerNetwork, gameType)).ToArray());
            // A player with no stats is not a regular.
            Assert.False(regHelper.IsReg("Nobody", Rooms.WinningPokerNetwork, gameType));
            // Alias 1: Zed's 3 regular hands outweigh Bob's 2, so it is a regular. Alias 2: Amy
            // and Cid are both not regulars, so it is not.
            Assert.True(regHelper.IsReg(1, gameType));
            Assert.False(regHelper.IsReg(2, gameType));

            var amy = "Amy".ToNicknameRoom(Rooms.WinningPokerNetwork);
            // The file name joins the nickname, the room's abbreviation and the marker extension.
            // Presumably this is the path the provider reads for Amy, since the test expects her
            // to count as a regular afterwards.
            var markerFile = Path.Combine(PathsProvider.GetAbsoluteDir<PlayerColorMarker>(), "Amy," + Rooms.WinningPokerNetwork.ToAbbreviation() + PathsProvider.GetExtension<PlayerColorMarker>());
            new SaveLoadObjectJson().SaveObject(markerFile, new PlayerColorMarker {Player = amy, ColorMarker = new ColorMarker {IsReg = true}});
            ConfigHeronames.I.Heronames[Rooms.WinningPokerNetwork] = new List<string> {"Cid"};
            try
            {
                // Cached answers are dropped for Amy, Cid and alias 2, so that the new marker and
                // hero name are read.
                regHelper.RemoveFromCache(amy);
                regHelper.RemoveFromCache("Cid".ToNicknameRoom(Rooms.WinningPokerNetwork));
                regHelper.RemoveFromCache(2);

                Assert.True(regHelper.IsReg("Amy", Rooms.WinningPokerNetwork, gameType));
                Assert.True(regHelper.IsReg("Cid", Rooms.WinningPokerNetwork, gameType));
                // Alias 2 now has only regular hands (Amy 3, Cid 1), so it counts as a regular.
                Assert.True(regHelper.IsReg(2, gameType));
            }
            finally
            {
                // ConfigHeronames.I and the marker folder outlive this test, so both are restored
                // even when an assertion fails.
                File.Delete(markerFile);
                ConfigHeronames.I.Heronames.Clear();
            }

            // A stopped import drops the alias answers too.
            global::Common.Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
            // The marker and hero name are already gone. This false holds only because the cached
            // true for alias 2 was dropped.
            Assert.False(regHelper.IsReg(2, gameType));
        }

        /// <summary>
        /// Another tracker's database, made in the form its service reads: the two files' hands
        /// and one text of another format; the hands before the date asked for stay out.
        /// </summary>
        [Fact]
        public void HandsOfAnotherTrackersDatabaseAreImported()
        {
            DatabaseService.CreateDatabase(_server, _database);
            var sideDatabase = _database + "_side";
            PgDatabaseHelper.CreateDatabase(_server, sideDatabase);
            try
            {
                using (var connection = new Npgsql.NpgsqlConnection(_server.GetConnectionString(sideDatabase)))
                {
                    connection.Open();
                    // The hand_histories table in the shape the side-tracker service reads it.
                    connection.ExecuteNonQuery("CREATE TABLE hand_histories (hh_database_id int, hh text, room int, date_played timestamp)");
                    // Row i gets dates[i], so at most four texts can be stored. With the cut at
                    // 10:01 on Dec 1, the 10:00 row is left out and the row exactly at 10:01 is
                    // kept. Of the three rows that pass, one is of the other format, which gives 2
                    // hands processed and 1 error.
                    var dates = new[] {new DateTime(2026, 12, 3), new DateTime(2026, 12, 1, 10, 0, 0), new DateTime(2026, 12, 1, 10, 1, 0), new DateTime(2026, 12, 2, 11, 0, 0)};
                    var texts = HandsFromFilesProvider.GetHhFiles(ImportFolder).OrderBy(x => x).SelectMany(HandsFromFilesProvider.GetHandHistories).ToList();
                    for (var i = 0; i < texts.Count; i++)
                        connection.ExecuteNonQuery("INSERT INTO hand_histories VALUES (@id, @hh, @room, @date)",
                            new Npgsql.NpgsqlParameter("id", i + 1), new Npgsql.NpgsqlParameter("hh", texts[i].Hh),
                            new Npgsql.NpgsqlParameter("room", (int) Rooms.WinningPokerNetwork),
                            new Npgsql.NpgsqlParameter("date", dates[i]));
                }

                var observer = new LightImportObserver(0);
                var minDatePlayed = new DateTime(2026, 12, 1, 10, 1, 0);
                var service = SideTrackersHelper.GetSideTrackerService(_server, sideDatabase);
                // The same date is given to the service query and to the import.
                ImportHelper.ImportLightFromHh(service.GetAllHands(minDatePlayed), CancellationToken.None, observer, minDatePlayed);

                Assert.Equal(new[] {2, 1}, new[] {observer.HandsProcessedCount, observer.ErrorsCount});
                // Only the two kept hands wait to be built.
                Assert.Equal(2, new UnbuiltHandsProvider().GetUnbuiltHandsCount());
            }
            finally
            {
                PgDatabaseHelper.DropDatabase(_server, sideDatabase);
            }
        }

        /// <summary>
        /// Cash filters on VPIP and on winnings, and a tournament filter on ROI that players with
        /// no tournaments pass (their ROI counts as 0).
        /// </summary>
        [Fact]
        public void PlayersListFiltersTheStoredPlayers()
        {
            DatabaseService.CreateDatabase(_server, _database);
            ImportFolderFiles();
            var baseStats = new PlayersBaseStatsRepository();
            global::Common.Workflow.RegisterInstance(baseStats);
            var players = new PlayersRepository();
            global::Common.Workflow.RegisterInstance(players);
            ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver(0));
            // Each row is built from the stored player and its base stats, as the player list
            // fills its rows.
            var rows = players.GetAllPlayers().Select(x =>
            {
                var row = new PlayerInListViewModel();
                row.Update(x, baseStats.Get(x.Player.Nickname, x.Player.Room), false);
                return row;
            }).ToList();
            // The matching titles are sorted and joined, so that each filter can be compared with
            // one string.
            Func<Func<PlayerInListViewModel, bool>, string> hits = filter => string.Join(",", rows.Where(filter).Select(x => x.PlayerTitle).OrderBy(x => x));

            // VPIP 0–40 keeps Zed (33) and Cid (0) but not Bob (50) or Amy (67).
            Assert.Equal("Cid,Zed", hits(x => x.HitsFilter(new PlayersCashFilter {VpipRange = new Range(0, 40)})));
            // Winnings of at least 0 keep Zed 2.5, Bob 1 and Cid 1, but not Amy at −4.5 (see the
            // next test).
            Assert.Equal("Bob,Cid,Zed", hits(x => x.HitsFilter(new PlayersCashFilter {WonRange = new Range(0, double.PositiveInfinity)})));
            // No one has tournaments, so every ROI counts as 0 and falls in −100..100.
            Assert.Equal("Amy,Bob,Cid,Zed", hits(x => x.HitsFilter(new PlayersTournametnsFilter {RoiRange = new Range(-100, 100)})));
        }

        /// <summary>
        /// A database whose creation was cut off (no schema) is dropped and made again.
        /// </summary>
        [Fact]
        public void AnUnbuiltDatabaseIsMadeAgain()
        {
            UseTheRunningClusterAsBundledServer();
            // The database is created bare, without the schema, as a cut-off creation would leave
            // it.
            PgDatabaseHelper.CreateDatabase(_server, _database);
            Assert.False(DatabaseService.IsBuilt(_server, _database));

            var observer = new StatusObserver();

            LoadDatabase(observer);

            // The cluster is already running, so the only step reported is the new creation.
            Assert.Equal(new[] {"Creating database..."}, observer.Statuses);
            Assert.True(DatabaseService.IsBuilt(_server, _database));
        }

        /// <summary>
        /// A custom server's database that exists with no schema is built, and the server kept.
        /// </summary>
        [Fact]
        public void AnEmptyDatabaseOnACustomServerIsBuiltAndKept()
        {
            UseTheRunningClusterAsBundledServer();
            ConfigDbServer.I.SetCustomServer(_server, _database);
            // The custom database is made without a schema, so the loader must build it instead of
            // leaving for the bundled server.
            PgDatabaseHelper.CreateDatabase(_server, _database);

            LoadDatabase(new StatusObserver());

            Assert.True(ConfigDbServer.I.IsUsingCustomServer);
            Assert.True(DatabaseService.IsBuilt(_server, _database));
        }

        private static LightImportObserver ImportFolderFiles()
        {
            var observer = new LightImportObserver(0);
            // DateTime.MinValue sets no date cut, so every hand in the folder is eligible.
            ImportHelper.ImportLightFromFiles(HandsFromFilesProvider.GetHhFiles(ImportFolder).OrderBy(x => x), CancellationToken.None, observer, DateTime.MinValue);
            return observer;
        }

        [Fact]
        public void BuiltHandsGiveEachPlayerHisHandsAndBaseStats()
        {
            DatabaseService.CreateDatabase(_server, _database);
            ImportFolderFiles();
            var repository = new PlayersBaseStatsRepository();
            global::Common.Workflow.RegisterInstance(repository);
            var players = new PlayersRepository();
            global::Common.Workflow.RegisterInstance(players);
            // A real PsdCache replaces the null registered by the constructor, which the player
            // statistics below need.
            global::Common.Workflow.RegisterInstance(new PsdCache());

            var observer = new BuildStatsWorkerObserver(0);
            ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, observer);

            Assert.Equal(3, observer.HandsProcessedCount);
            Func<string, string> stats = nick =>
            {
                var x = repository.Get(nick, Rooms.WinningPokerNetwork);
                return $"{x.Hands} {x.Vpip:0} {x.Pfr:0}";
            };
            // VPIP and PFR are rounded to whole percents: Amy's 2 voluntary hands out of 3 give
            // 66.7, shown as 67.
            Assert.Equal(new[] {"3 33 33", "2 50 50", "3 67 0", "1 0 0"}, new[] {"Zed", "Bob", "Amy", "Cid"}.Select(stats).ToArray());
            // All hands are Winning Poker Network hands, so Zed has no stats under PokerStars.
            Assert.Null(repository.Get("Zed", Rooms.PokerStars));
            Assert.Equal(new[] {"Zed 3 2.5", "Bob 2 1", "Amy 3 -4.5", "Cid 1 1"},
                new[] {"Zed", "Bob", "Amy", "Cid"}.Select(x => players.GetPlayer(x.ToNicknameRoom(Rooms.WinningPokerNetwork)))
                    .Select(x => $"{x.PlayerTitle} {x.HandsCount} {x.WinningsSummary.CashWinData.NetWon}").ToArray());
            // The player-hands add up to 3 + 2 + 3 + 1 = 9 cash hands for the 4 players, and there
            // are no tournament hands.
            Assert.Equal(new[] {4, 9, 0}, new[] {players.PlayersCount, players.CashHandsCount, players.TourneyHandsCount});
            PlayerStatisticsData amy = new PsdFromDatabaseProvider().GetPsd("Amy".ToNicknameRoom(Rooms.WinningPokerNetwork));
            Assert.Equal(3, amy.WinnningsSummary.CashWinData.HandsCount);
            // Counted under the user's game type that the hands hit, none as unrecognized.
            Assert.Equal(3, amy.GameTypeDatas.Single().Value.HandsCount);
            Assert.NotEqual(GameTypeOption.Unrecognized.Id, amy.GameTypeDatas.Single().Key);
            // Each of her report rows opens its stored hand.
            Assert.All(amy.ReportData.CashDatas, x => Assert.NotNull(HandsFromDatabaseProvider.GetHand(x.HandId)?.FindPlayer("Amy")));
            Assert.Equal(3, amy.ReportData.CashDatas.Count);
            Assert.False(new UnbuiltHandsProvider().HasUnbuiltHands());
        }

        [Fact]
        public void ImportStoresTheHandsOfAFolderRefusingAnotherFormatAndCountsDuplicates()
        {
            DatabaseService.CreateDatabase(_server, _database);
            Assert.True(DatabaseService.IsDatabaseEmpty());

            var observer = ImportFolderFiles();

            // The expected counts are 3 hands processed, no duplicate, 1 error for the text of the
            // other format and 3 files imported.
            Assert.Equal(new[] {3, 0, 1, 3}, new[] {observer.HandsProcessedCount, observer.DuplicatesCount, observer.ErrorsCount, observer.FilesImportedCount});
            Assert.True(observer.IsCompleted);
            Assert.Equal(3, new UnbuiltHandsProvider().GetUnbuiltHandsCount());
            // Only one hand was played on or after Dec 2.
            Assert.Equal(1, new UnbuiltHandsProvider().GetUnbuiltHandsCount(new DateTime(2026, 12, 2)));
            Assert.True(DatabaseService.IsHandHistoryConstistent);

            observer = ImportFolderFiles();

            // A second import of the same files stores nothing new; all three hands count as
            // duplicates, and the unbuilt count stays at 3.
            Assert.Equal(new[] {0, 3}, new[] {observer.HandsProcessedCount, observer.DuplicatesCount});
            Assert.Equal(3, new UnbuiltHandsProvider().GetUnbuiltHandsCount());
        }
    }
}
