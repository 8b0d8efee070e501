using System;
using System.IO;
using Xunit;
using ZenreVex;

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
    }
}
