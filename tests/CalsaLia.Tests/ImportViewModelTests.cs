/*
 * Tests what the import screen calls, against a database created per test instance and dropped in
 * Dispose. The constructor points the config and connection provider at the new database and
 * registers a reg helper that counts everyone as a fish. It also clears any PsdCache in Workflow,
 * creates the database, and only then initializes ImportModule. The test checks format detection
 * on the sample folder, then stores one raw tournament summary and builds it twice through the
 * provider and TournamentSummariesImportHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Common.Database;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The import screen's view model against a database of its own on the server that .ci/run
    /// starts.
    /// </summary>
    [Collection("Working directory")]
    public class ImportViewModelTests : IDisposable
    {
        /// <summary>
        /// Sample files beside the test assembly; the test expects exactly three there.
        /// </summary>
        private static readonly string ImportFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Import");
        private readonly ServerConnection _server = new ServerConnection {Host = "127.0.0.1", Port = 54329};
        private readonly string _database = "calsalia_test_" + Guid.NewGuid().ToString("N");

        public ImportViewModelTests()
        {
            ConfigDbServer.I.SetCustomServer(_server, _database);
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            global::Common.Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
            // Null, so no PsdCache registered by an earlier test stays in Workflow during this
            // one.
            global::Common.Workflow.RegisterInstance<PsdCache>(null);
            DatabaseService.CreateDatabase(_server, _database);
            // Initialized only once the database exists.
            new ImportModule().Initialize();
        }

        public void Dispose()
        {
            global::Common.Workflow.RegisterInstance<PsdCache>(null);
            PgDatabaseHelper.DropDatabase(_server, _database);
        }

        /// <summary>
        /// What the import screen calls besides the import itself (its view model needs WPF):
        /// choosing a folder of files of the program's format, and building a stored tournament
        /// summary once, which with no licence (as here) leaves its tournament and players alone.
        /// </summary>
        [Fact]
        public void AFolderWithHandsIsSupportedAndAStoredSummaryIsBuiltOnceBehindTheLicence()
        {
            // Sorted by name, the first file is not in a supported hand-history format and the
            // other two are. Comparing whole arrays also pins the count at three.
            Assert.Equal(new[] {false, true, true}, Directory.GetFiles(ImportFolder).OrderBy(x => x).Select(HhFileFormatHelper.HasSupportedHhFileFormat).ToArray());

            global::Common.Workflow.RegisterInstance(new TournamentInfoRepository());
            // A new repository and cache are registered before the build; the later asserts read
            // from new instances of their own.
            global::Common.Workflow.RegisterInstance(new PsdCache());
            // Tournament 7 with buy-in 10 and rake 1, where Amy won 30 from one entry.
            var summary = new TournamentSummaryParseData {TournamentId = 7, Room = Rooms.WinningPokerNetwork, BuyIn = 10, Rake = 1,
                PlayerDatas = new List<PlayerTournamentSummaryParseData> {new PlayerTournamentSummaryParseData {Nickname = "Amy", Prize = 30, EntriesCount = 1}}};
            "INSERT INTO tournament_summaries (tournament_id, room, data) VALUES (7, @room, @data)".ExecuteNonQuery(
                new Npgsql.NpgsqlParameter("room", (int) Rooms.WinningPokerNetwork), new Npgsql.NpgsqlParameter("data", summary.SerializeToBytes()));
            // The row above went straight into tournament_summaries as the summary's serialized
            // bytes, so the provider sees it as stored but not built.
            var provider = global::Common.Workflow.Get<UnbuiltTournamentSummariesProvider>();
            Assert.Equal(new[] {true, false}, new[] {provider.HasAnyUnbuiltSummaries(), provider.HasAnyBuiltSummary()});
            var observer = new BuildStatsWorkerObserver(0);

            TournamentSummariesImportHelper.ImportSummaries(provider.GetUnbuiltSummaries(), CancellationToken.None, observer);
            // The second call asks the provider again. The summary now counts as built, so nothing
            // comes back and the observer's count stays at 1.
            TournamentSummariesImportHelper.ImportSummaries(provider.GetUnbuiltSummaries(), CancellationToken.None, observer);

            Assert.Null(new TournamentInfoRepository().Get(7));
            // Neither the tournament info nor any stats for Amy are written.
            Assert.Null(new PsdFromDatabaseProvider().GetPsd("Amy".ToNicknameRoom(Rooms.WinningPokerNetwork)));
            Assert.Equal(1, observer.TournamentSummariesBuilt);
            Assert.Equal(new[] {false, true}, new[] {provider.HasAnyUnbuiltSummaries(), provider.HasAnyBuiltSummary()});
        }
    }
}
