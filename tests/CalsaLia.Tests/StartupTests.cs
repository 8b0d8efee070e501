using System;
using System.IO;
using System.Linq;
using Common;
using LockConfig;
using Xunit;
using ZenreVex;
using ZenreVex.Model;

namespace CalsaLia.Tests
{
    public class StartupTests
    {
        private class CountingUpdate : IUpdateStartupHandler
        {
            public int Runs;

            public string Version => "9.9.9.1";

            public void OnUpdatedFirstRun()
            {
                Runs++;
            }
        }

        /// <summary>
        /// The first start after an update runs its work and records the version; the next start
        /// (the record read back from its file) does nothing.
        /// </summary>
        [Fact]
        public void UpdateFirstRunner_RunsOnlyOnTheFirstStart()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string oldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateDirectory(root).FullName;
            try
            {
                var update = new CountingUpdate();

                UpdateFirstRunner.Run(update);
                UpdateFirstRunner.Run(update);

                Assert.Equal(1, update.Runs);
                Assert.True(new ConfigUpdates().Load().IsRunned(update.Version));
            }
            finally
            {
                Environment.CurrentDirectory = oldDir;
                Directory.Delete(root, true);
            }
        }
    
        /// <summary>
        /// A pack that LockConfig wrote, put into the program's folders, loads back at start:
        /// its filter is locked, named among the user's packs and, the pack not purchased, blocked
        /// from editing; its HUD profile, marked to go when not purchased, is removed.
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
    }
}
