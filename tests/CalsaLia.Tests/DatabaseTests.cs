using System;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Common.Database;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Runs against the PostgreSQL server that .ci/run starts on 127.0.0.1:54329, each test in a
    /// database of its own that it drops.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        private static readonly string ImportFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Import");
        private readonly ServerConnection _server = new ServerConnection {Host = "127.0.0.1", Port = 54329};
        private readonly string _database = "calsalia_test_" + Guid.NewGuid().ToString("N");

        public DatabaseTests()
        {
            ConfigDbServer.I.SetCustomServer(_server, _database);
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            Common.Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
        }

        public void Dispose()
        {
            PgDatabaseHelper.DropDatabase(_server, _database);
        }

        private static LightImportObserver ImportFolderFiles()
        {
            var observer = new LightImportObserver(0);
            ImportHelper.ImportLightFromFiles(HandsFromFilesProvider.GetHhFiles(ImportFolder).OrderBy(x => x), CancellationToken.None, observer, DateTime.MinValue);
            return observer;
        }

        [Fact]
        public void BuiltHandsGiveEachPlayerHisHandsAndBaseStats()
        {
            DatabaseService.CreateDatabase(_server, _database);
            ImportFolderFiles();
            var repository = new PlayersBaseStatsRepository();
            Common.Workflow.RegisterInstance(repository);

            var observer = new BuildStatsWorkerObserver(0);
            ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, observer);

            Assert.Equal(3, observer.HandsProcessedCount);
            Func<string, string> stats = nick =>
            {
                var x = repository.Get(nick, Rooms.WinningPokerNetwork);
                return $"{x.Hands} {x.Vpip:0} {x.Pfr:0}";
            };
            Assert.Equal(new[] {"3 33 33", "2 50 50", "3 67 0", "1 0 0"}, new[] {"Zed", "Bob", "Amy", "Cid"}.Select(stats).ToArray());
            Assert.Null(repository.Get("Zed", Rooms.PokerStars));
            Assert.False(new UnbuiltHandsProvider().HasUnbuiltHands());
        }

        [Fact]
        public void ImportStoresTheHandsOfAFolderRefusingAnotherFormatAndCountsDuplicates()
        {
            DatabaseService.CreateDatabase(_server, _database);
            Assert.True(DatabaseService.IsDatabaseEmpty());

            var observer = ImportFolderFiles();

            Assert.Equal(new[] {3, 0, 1, 3}, new[] {observer.HandsProcessedCount, observer.DuplicatesCount, observer.ErrorsCount, observer.FilesImportedCount});
            Assert.True(observer.IsCompleted);
            Assert.Equal(3, new UnbuiltHandsProvider().GetUnbuiltHandsCount());
            Assert.Equal(1, new UnbuiltHandsProvider().GetUnbuiltHandsCount(new DateTime(2026, 12, 2)));
            Assert.True(DatabaseService.IsHandHistoryConstistent);

            observer = ImportFolderFiles();

            Assert.Equal(new[] {0, 3}, new[] {observer.HandsProcessedCount, observer.DuplicatesCount});
            Assert.Equal(3, new UnbuiltHandsProvider().GetUnbuiltHandsCount());
        }
    }
}
