using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common.Database;
using Common;
using Xunit;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The players list's stores, search and alias statistics on the hands of Data/Import, built
    /// into a database of its own on the server that .ci/run starts.
    /// </summary>
    [Collection("Working directory")]
    public class PlayersListTests : IDisposable
    {
        private readonly ServerConnection _server = new ServerConnection {Host = "127.0.0.1", Port = 54329};
        private readonly string _database = "calsalia_test_" + Guid.NewGuid().ToString("N");
        private readonly PlayersRepository _players = new PlayersRepository();
        private readonly PlayersBaseStatsRepository _baseStats = new PlayersBaseStatsRepository();

        public PlayersListTests()
        {
            ConfigDbServer.I.SetCustomServer(_server, _database);
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            global::Common.Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
            DatabaseService.CreateDatabase(_server, _database);
            ImportHelper.ImportLightFromFiles(HandsFromFilesProvider.GetHhFiles(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Import")).OrderBy(x => x),
                CancellationToken.None, new LightImportObserver(0), DateTime.MinValue);
            global::Common.Workflow.RegisterInstance(_baseStats);
            global::Common.Workflow.RegisterInstance(_players);
            global::Common.Workflow.RegisterInstance(new PsdCache());
            ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver(0));
        }

        public void Dispose()
        {
            global::Common.Workflow.RegisterInstance<PlayersRepository>(null);
            global::Common.Workflow.RegisterInstance<PlayersBaseStatsRepository>(null);
            global::Common.Workflow.RegisterInstance<PsdCache>(null);
            global::Common.Workflow.RegisterInstance<IRegHelper>(new RegHelper_EveryoneFish());
            PgDatabaseHelper.DropDatabase(_server, _database);
        }

        /// <summary>
        /// An alias's statistics add up its accounts' (one with no hands is skipped), and are
        /// read again once a manual import stops.
        /// </summary>
        [Fact]
        public void AliasStatisticsAddUpItsAccountsAndAreDroppedWhenAnImportStops()
        {
            var zed = "Zed".ToNicknameRoom(Rooms.WinningPokerNetwork);
            var aliases = new Repository<PlayerAlias>();
            aliases.ListObjects.Add(new PlayerAlias {Id = 1, Players = {zed, "Nobody".ToNicknameRoom(Rooms.WinningPokerNetwork)}});
            global::Common.Workflow.RegisterInstance(aliases);
            var cache = new AliasPsdCache {ClearOnManualImportStopped = true};

            var psd = cache.GetAliasPsd(1);
            Assert.Equal(new[] {1, 3}, new[] {psd.AliasId, psd.WinnningsSummary.CashWinData.HandsCount});

            aliases.ListObjects[0].Players.Add("Bob".ToNicknameRoom(Rooms.WinningPokerNetwork));
            Assert.Same(psd, cache.GetAliasPsd(1));
            global::Common.Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);
            Assert.Equal(5, cache.GetAliasPsd(1).WinnningsSummary.CashWinData.HandsCount);
        }

        /// <summary>
        /// The players list's search (PlayersListViewModel._SearchPlayers) over the stored players:
        /// part of a nickname in any case finds them, a text that no one has finds none.
        /// </summary>
        [Fact]
        public void PlayersAreFoundByPartOfTheirNicknameAndASearchForNobodyFindsNone()
        {
            Func<string, string> search = text => string.Join(",", SearchHelper.SearchByContain(text, _players.GetAllPlayers(), x => x.PlayerTitle, int.MaxValue)
                .Select(x => x.PlayerTitle).OrderBy(x => x));

            Assert.Equal("Zed", search("ZE"));
            Assert.Equal("Cid,Zed", search("d"));
            Assert.Equal("", search("Nobody"));
        }

        /// <summary>
        /// Clearing the statistics (the import screen's command) forgets the stored and cached
        /// ones, so building the hands again counts each hand once.
        /// </summary>
        [Fact]
        public void StatisticsClearedAndBuiltAgainCountEachHandOnce()
        {
            var amy = "Amy".ToNicknameRoom(Rooms.WinningPokerNetwork);

            UnbuiltHandsProvider.ClearAllStatistics();

            Assert.Null(global::Common.Workflow.Get<PsdCache>().GetPsd(amy));
            Assert.Equal(0, _players.PlayersCount);
            ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver(0));
            Assert.Equal(3, new PsdFromDatabaseProvider().GetPsd(amy).WinnningsSummary.CashWinData.HandsCount);
            Assert.Equal(3, _players.GetPlayer(amy).HandsCount);
        }

        /// <summary>
        /// Clearing the statistics tells the players list (PlayersListViewModel, which needs WPF,
        /// listens to both): the repository reports each player it no longer holds, and
        /// StatisticsCleared is published, on which the list drops its rows.
        /// </summary>
        [Fact]
        public void ClearingTheStatisticsReportsEveryPlayerGone()
        {
            var gone = new List<string>();
            _players.AnyStatRecordUpdated += x => gone.Add(x.PlayerTitle);
            var cleared = new List<object>();
            global::Common.Workflow.EventAggregator.GetEvent<StatisticsCleared>().Subscribe(cleared.Add);

            UnbuiltHandsProvider.ClearAllStatistics();

            Assert.Equal("Amy,Bob,Cid,Zed", string.Join(",", gone.OrderBy(x => x)));
            Assert.Single(cleared);
        }

        /// <summary>
        /// Bob, 50% VPIP / 50% PFR, is a regular against 60% VPIP and 20% PFR: the registered
        /// RegHelper says so, says fish once his statistics are cleared, and a regular again once
        /// they are built again (the build asked it while he had none).
        /// </summary>
        [Fact]
        public void TheRegularAnswerFollowsClearingAndBuildingTheStatistics()
        {
            global::Common.Workflow.RegisterInstance<IColorMarkersProvider>(new ColorMarkersProvider());
            var regHelper = new RegHelper();
            global::Common.Workflow.RegisterInstance<IRegHelper>(regHelper);
            Func<bool> bobIsReg = () => regHelper.IsReg("Bob", Rooms.WinningPokerNetwork, new GameTypeOption {FishRegOption = {MaxVpip = 60, MinPfr = 20}});

            Assert.True(bobIsReg());
            UnbuiltHandsProvider.ClearAllStatistics();
            Assert.False(bobIsReg());
            ImportHelper.BuildStats(new UnbuiltHandsProvider().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver(0));
            Assert.True(bobIsReg());
        }
    }
}
