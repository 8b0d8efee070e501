/*
 * Downloads the installer at ConfigServer.I.UpdateUrl into the temp folder, reporting percentages
 * to the caller's observer, then logs and launches it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using ClientServerCommon;
using ZenreVex.Common;

namespace ZenreVex.Upgrade
{
    /// <summary>
    /// Downloads the installer of the current version (ConfigServer.UpdateUrl) and starts it.
    /// </summary>
    public static class UpdateHelper
    {
        public static async Task DownloadAndUpdate(IProgress<int> progressObserver)
        {
            // The file takes the last segment of the URL's path as its name, so a later download
            // overwrites an earlier one.
            var installerPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(new Uri(ConfigServer.I.UpdateUrl).LocalPath));
            using (var client = new WebClient())
            {
                client.DownloadProgressChanged += (s, e) => progressObserver.Report(e.ProgressPercentage);
                await client.DownloadFileTaskAsync(ConfigServer.I.UpdateUrl, installerPath);
            }

            LogSessions.Main.LogMessage("Starting update " + installerPath);
            // Reached only after the awaited download finished; a failed download throws before
            // this.
            Process.Start(installerPath);
        }
    }
}
