extern alias stub;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClientServerCommon;
using Common;
using LockConfig;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class StartupTests
    {
        /// <summary>
        /// The first start after 3.2.1.177 widens a filter's all-seats action (in a file written
        /// before the straddle came) to the straddle and stores the filter marked as updated; the
        /// next start does nothing.
        /// </summary>
        [Fact]
        public void Update3_2_1_177_RunsOnlyOnTheFirstStart()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string oldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateDirectory(root).FullName;
            try
            {
                ModelModule.LoadProtoMetadata();
                // EditorTests gives protobuf-net the filter action's stored members (Mono).
                System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(EditorTests).TypeHandle);
                const Positions allButStraddle = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 |
                                                 Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
                var action = new ActionInFilter(ActionTypes.Raise, true) { Positions = allButStraddle };
                var filter = new Filter { Name = "open" };
                filter.GetOrCreateStreetOptions(Streets.Preflop).ActionRows.Add(new ActionInFilterRow { Actions = { action } });
                var repository = new Repository<Filter>();
                Workflow.RegisterInstance(repository);
                repository.Save(filter);
                File.SetLastWriteTime(filter.GetFilePath(), new DateTime(2017, 12, 1));

                UpdateFirstRunner.Run(new Update3_2_1_177());

                Assert.Equal(allButStraddle | Positions.Straddle, action.Positions);
                Assert.True(new Repository<Filter>().Load().GetById(filter.Id).IsUpdatedIn3_2_1_177);

                action.Positions = allButStraddle;
                UpdateFirstRunner.Run(new Update3_2_1_177());

                Assert.Equal(allButStraddle, action.Positions);
            }
            finally
            {
                Environment.CurrentDirectory = oldDir;
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// The first start after 3.2.1.208 gives a user without Omaha game types the default
        /// ones, under ids of their own; the next start adds nothing.
        /// </summary>
        [Fact]
        public void Update3_2_1_208_AddsOmahaGameTypesOnlyOnTheFirstStart()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string oldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateDirectory(root).FullName;
            var gameTypes = ConfigGameTypes.I.GameTypes.ToList();
            try
            {
                ConfigGameTypes.I.GameTypes.Clear();
                ConfigGameTypes.I.GameTypes.Add(new GameTypeOption { Id = 1, GameType = new GameType { IsHoldem = true, IsCash = true } });

                UpdateFirstRunner.Run(new Update3_2_1_208());

                Assert.Equal(2, ConfigGameTypes.I.GameTypes.Count(x => x.GameType.IsOmaha));
                Assert.Equal(3, ConfigGameTypes.I.GameTypes.Select(x => x.Id).Distinct().Count());

                ConfigGameTypes.I.GameTypes.RemoveAll(x => x.GameType.IsOmaha);
                UpdateFirstRunner.Run(new Update3_2_1_208());

                Assert.DoesNotContain(ConfigGameTypes.I.GameTypes, x => x.GameType.IsOmaha);
            }
            finally
            {
                ConfigGameTypes.I.GameTypes.Clear();
                ConfigGameTypes.I.GameTypes.AddRange(gameTypes);
                Environment.CurrentDirectory = oldDir;
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// A pack that LockConfig wrote, put into the program's folders, loads back at start:
        /// its filter is locked, named among the user's packs and, the pack not purchased, blocked
        /// from editing, and saved again it stays encrypted; its HUD profile, marked to go when
        /// not purchased, is removed.
        /// </summary>
        [Fact]
        public void ModelModule_LoadsLockedPackBehindTheLicence()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string oldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(root, "author")).FullName;
            try
            {
                ModelModule.LoadProtoMetadata();
                foreach (var dir in new[] { PathsProvider.GetAbsoluteDir<Filter>(), PathsProvider.GetAbsoluteDir<ExpressionStat>(), PathsProvider.GetAbsoluteDir<HudProfile>(), PathsProvider.GetAbsoluteDir<PopupProfile>() })
                    Directory.CreateDirectory(dir);
                new SaveLoadObjectProto().SaveObject(Path.Combine(PathsProvider.GetAbsoluteDir<Filter>(), "3bet" + PathsProvider.GetExtension<Filter>()), new Filter { Id = 1, Name = "3bet" });
                new SaveLoadObjectProto().SaveObject(Path.Combine(PathsProvider.GetAbsoluteDir<HudProfile>(), "hud" + PathsProvider.GetExtension<HudProfile>()), new HudProfile { Id = 2 });
                LockConfigHelper.LockConfig(new LockConfigOptions { PackId = "7", PackName = "Pro", RemoveIfNotPurchased = true });

                // The user's program folder: a plain filter of their own and the pack's files.
                string pack = Path.Combine(Environment.CurrentDirectory, "Pro[7]");
                Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(root, "user")).FullName;
                foreach (var file in Directory.GetFiles(pack, "*", SearchOption.AllDirectories))
                {
                    var target = Environment.CurrentDirectory + file.Substring(pack.Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
                new SaveLoadObjectProto().SaveObject(Path.Combine(PathsProvider.GetAbsoluteDir<Filter>(), "own" + PathsProvider.GetExtension<Filter>()), new Filter { Id = 3, Name = "own" });

                new ModelModule().Initialize();
                PacksProvider.CheckUserPacksIds();

                var filters = Workflow.Get<Repository<Filter>>().ListObjects;
                var packFilter = filters.Single(x => x.Id == 1);
                Assert.Equal("3bet", packFilter.Name);
                Assert.True(packFilter.IsLocked && !LicenseProvider.IsPackPurchased(packFilter.PackId));
                Assert.False(filters.Single(x => x.Id == 3).IsLocked);
                Assert.Equal(new[] { "7" }, PacksProvider.UsedPacksIds);

                // Saved again, the pack's filter stays encrypted and locked.
                packFilter.Name = "3bet v2";
                packFilter.SaveEntity();
                var reloaded = new Repository<Filter>().Load().GetById(1);
                Assert.Equal("3bet v2", reloaded.Name);
                Assert.True(reloaded.IsLocked);

                Assert.Single(Workflow.Get<Repository<HudProfile>>().ListObjects);
                ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();
                Assert.Empty(Workflow.Get<Repository<HudProfile>>().ListObjects);
            }
            finally
            {
                Environment.CurrentDirectory = oldDir;
                Directory.Delete(root, true);
            }
        }
    
        private class RecordingObserver : ILoadStatusObserver
        {
            public readonly List<string> Events = new List<string>();

            public void OnStatusChanged(string status)
            {
                lock (Events) Events.Add(status);
            }

            public void OnConnectionLost()
            {
                lock (Events) Events.Add("lost");
            }

            public void OnReconnected()
            {
                lock (Events) Events.Add("reconnected");
            }
        }

        /// <summary>
        /// The loader's exchange with the licence server, the stand-in started late: the observer
        /// is told the connection is lost and back; the version is current; trial, licence and
        /// PokerMaster licence are refused, so the licence covers no hand.
        /// </summary>
        [Fact]
        public async Task LicenceServer_StartedLate_ReconnectsAndGrantsNothing()
        {
            new LicenseModule().Initialize();
            var sender = Workflow.Get<EncryptedMessageSender>();
            var observer = new RecordingObserver();
            // A port of its own, free now (other test runs may hold the default one).
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            ConfigServer.I.Port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new stub::LicenseServer.LicenseServer(ConfigServer.I.Port);

            var connecting = sender.RequestKeyUntilConnectedAsync(observer);
            for (var i = 0; i < 100 && !observer.Events.Contains("lost"); i++)
                await Task.Delay(100);
            server.Start();
            try
            {
                await connecting;
                var version = await sender.RequestUntilConnectedAsync(new VersionInfoRequest { CurrentClientVersion = VersionProvider.VersionString.ToString() }, observer);
                var trial = await sender.RequestUntilConnectedAsync(new TrialInfoRequest(), observer);
                var licence = await sender.RequestUntilConnectedAsync(new LicenseInfoRequest(), observer);
                var pokerMaster = await sender.RequestUntilConnectedAsync(new PokerMasterLicenseRequest(), observer);

                // A later request that times out on a busy machine is told again; the first two are the start's.
                Assert.Equal(new[] { "lost", "reconnected" }, observer.Events.Take(2));
                Assert.False(version.IsUnsupported || version.IsRequired);
                Assert.Equal(VersionProvider.VersionString.ToString(), version.CurrentVersion);
                Assert.False(trial.TrialInfo(sender.Decryptor).IsActive);
                Assert.Null(licence.SubscriptionInfo(sender.Decryptor));
                Assert.Null(pokerMaster.TrialInfo(sender.Decryptor) ?? (object)pokerMaster.PokerMasterSubscriptionInfo(sender.Decryptor));

                LicenseProvider.TrialInfoAnswer = trial;
                LicenseProvider.LicenseInfoAnswer = licence;
                Assert.False(LicenseProvider.Hits(new Hand { BBAmount = 0.02 }));
            }
            finally
            {
                server.Stop();
                LicenseProvider.TrialInfoAnswer = null;
                LicenseProvider.LicenseInfoAnswer = null;
            }
        }
    }
}
