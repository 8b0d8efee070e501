using System;
using ZenreVex.Common;

namespace ZenreVex.Upgrade.PackageUpgrade
{
    /// <summary>
    /// Logs the progress of an update's download, each ten percent.
    /// </summary>
    public class DownloadProgressObserver : IProgress<int>
    {
        private int _lastLogged = -1;

        public void Report(int percent)
        {
            if (percent / 10 == _lastLogged)
                return;
            _lastLogged = percent / 10;
            LogSessions.Main.LogMessage($"Update downloaded {percent}%");
        }
    }
}
