using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Common;
using Common.Database;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Range reports over the statistics stored in PostgreSQL (127.0.0.1:54329, a database of the
    /// test's own); the hands are those of StatisticsDatabaseTests: Zed raises, Amy calls once and
    /// folds once.
    /// </summary>
    public class RangeResearchTests : IDisposable
    {
        private readonly ServerConnection _server = new ServerConnection {Host = "127.0.0.1", Port = 54329};
        private readonly string _database = "calsalia_range_" + Guid.NewGuid().ToString("N");

        public RangeResearchTests()
        {
            DatabaseService.CreateDatabase(_server, _database);
            ConfigDbServer.I.SetCustomServer(_server, _database);
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            ModelModule.LoadProtoMetadata();
            if (ConfigGameTypes.I.FindGameType(2) == null)
                ConfigGameTypes.I.GameTypes.Add(new GameTypeOption {Id = 2});
            var filters = new Repository<Filter>(Path.Combine(Path.GetTempPath(), _database));
            filters.ListObjects.Add(new Filter {Id = 1, Name = "Calls a raise"});
            Workflow.RegisterInstance(filters);
            var cache = new PsdCache();
            cache.AddHands(new[]
                {
                    StatisticsDatabaseTests.Hand(1, new DateTime(2026, 1, 1, 10, 0, 0), true),
                    StatisticsDatabaseTests.Hand(2, new DateTime(2026, 1, 1, 10, 5, 0), false)
                },
                new[] {StatisticsDatabaseTests.Filter(1, ActionTypes.Call)});
            cache.Save();
        }

        public void Dispose()
        {
            PgDatabaseHelper.DropDatabase(_server, _database);
            if (Directory.Exists(Path.Combine(Path.GetTempPath(), _database)))
                Directory.Delete(Path.Combine(Path.GetTempPath(), _database), true);
        }

        /// <summary>
        /// Amy called 1 raise of 2 (50%), Zed none: "more than 40%" finds Amy alone, whose data the
        /// report then holds; the stored report keeps its expression and counts.
        /// </summary>
        [Fact]
        public void AReportKeepsThePlayersItsExpressionFindsAndIsSavedListedAndReadBack()
        {
            new RangeResearchModule().Init();
            var report = new RangeReport {Id = 7, Name = "Callers", GameTypeOptionId = 2, Expression = "[Calls a raise] > 40"};
            var observer = new RangeReportBuildObserver(2);

            RangeReportResultData data = new RangeReportBuilder(observer).BuildReport(report, CancellationToken.None);
            Workflow.Get<IRangeResearchDbService>().SaveReport(new RangeReportResult
            {
                Data = data,
                Header = new RangeReportResultHeader(report, data.PlayersFound, observer.PlayersProcessedWhileFinding,
                    observer.LoadedPlayers, observer.HandsProcessed, DateTime.Now)
            });

            Assert.Equal(new[] {"Amy".ToNicknameRoom(Rooms.PokerStars)}, data.FoundPlayers);
            RangeReportResultHeader header = Workflow.Get<IRangeResearchDbService>().GetAllReportHeaders().Single();
            Assert.Equal("[Calls a raise] > 40", header.Report.Expression);
            Assert.Equal(new[] {1, 2, 1}, new[] {header.PlayersFound, header.PlayersProcessed, header.PlayersLoaded});
            RangeReportResultData read = Workflow.Get<IRangeResearchDbService>().GetReportData(7, 2, null);
            Assert.Equal(2, read.Data.HandsCount);
            Assert.Equal(2, read.Data.GetStatData(1).Opportunities);
        }

        /// <summary>
        /// A report's expression must read, name existing stats and give true or false.
        /// </summary>
        [Fact]
        public void OnlyABooleanExpressionOfKnownStatsIsVerified()
        {
            foreach (var (expression, verified) in new[] {("[Calls a raise] > 40", true), ("[Calls a raise] + 1", false), ("[Nobody] > 1", false), ("[Calls a raise] >", false)})
            {
                var vm = new StatisticalExpressionViewModel(expression) {ShouldBeBoolean = true};
                vm.VerifyCommand.Execute(null);
                Assert.True(verified == vm.IsVerified, expression);
            }
        }

        /// <summary>
        /// The view model of the report, its reports, popup profiles and aliases stored in the
        /// test's folder.
        /// </summary>
        private RangeReportViewModel ViewModel(RangeReport report)
        {
            new RangeResearchModule().Init();
            string dir = Path.Combine(Path.GetTempPath(), _database);
            Workflow.RegisterInstance(new Repository<RangeReport>(dir));
            Workflow.RegisterInstance(new Repository<PopupProfile>(dir));
            Workflow.RegisterInstance(new Repository<PlayerAlias>(dir));
            var vm = new RangeReportViewModel(report);
            // The view model read the colour markers of this folder; later tests read their own.
            typeof(ConfigColorMarkers).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return vm;
        }

        /// <summary>
        /// A custom popup and a custom filter exclude each other: picking a popup drops the filter,
        /// and the report is stored as the view model shows it ("no marker" and "no room" as none).
        /// </summary>
        [Fact]
        public void PickingACustomPopupDropsTheCustomFilterAndSavesTheReport()
        {
            var vm = ViewModel(new RangeReport {Id = 3, Name = "Custom", GameTypeOptionId = 2, CustomFilter = new Filter {Id = 1, Name = "Calls a raise"}});
            Assert.False(vm.IsCustomPopupDialogAvailable);

            vm.CustomPopupDialog.Entity = new Popup();

            RangeReport stored = Workflow.Get<Repository<RangeReport>>().GetById(3);
            Assert.Null(stored.CustomFilter);
            Assert.NotNull(stored.CustomPopup);
            Assert.Equal(Guid.Empty, stored.ColorMarkerId);
            Assert.Null(stored.Room);
            Assert.False(vm.IsCustomFilterDialogAvailable);
            Assert.True(vm.IsCustomPopupDialogAvailable);
        }

        /// <summary>
        /// An alias or a popup profile stored later is offered, a removed alias no longer; an edit
        /// of a base stats range or of the expression saves the report.
        /// </summary>
        [Fact]
        public void AddedAliasesAndProfilesAreOfferedAndRangeOrExpressionEditsSaveTheReport()
        {
            var vm = ViewModel(new RangeReport {Id = 4, Name = "Regs", GameTypeOptionId = 2});
            var changed = new List<string>();
            vm.PropertyChanged += (a, e) => changed.Add(e.PropertyName);

            PlayerAlias alias = new PlayerAlias {Name = "Ann"}.SaveEntity();
            new PopupProfile().SaveEntity();
            Assert.Contains(alias, vm.AvailableAliases);
            Assert.Contains("AvailableProfiles", changed);
            Workflow.Get<Repository<PlayerAlias>>().Remove(alias);
            Assert.DoesNotContain(alias, vm.AvailableAliases);

            vm.BaseStatsRange.Vpip.Right = 30;
            RangeReport stored = Workflow.Get<Repository<RangeReport>>().GetById(4);
            Assert.Equal(30, stored.BaseStatsRange.Vpip.Right);
            vm.Expression.Value = "[Calls a raise] > 40";
            Assert.Equal("[Calls a raise] > 40", stored.Expression);
        }
    }
}
