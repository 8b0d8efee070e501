using System;
using System.Threading;

namespace ZenreVex.Common
{
    /// <summary>
    /// Watches for full garbage collections (GC.RegisterForFullGCNotification with the given
    /// threshold for both the old generation and the large object heap) and tells the logger.
    /// </summary>
    public class GCNotifier
    {
        private readonly GCLogger _logger;

        public GCNotifier(GCLogger logger, int threshold)
        {
            _logger = logger;
            try
            {
                GC.RegisterForFullGCNotification(threshold, threshold);
            }
            catch (InvalidOperationException e)
            {
                // Not available under concurrent garbage collection.
                LogSessions.Main.LogWarning("GC notifications are not available: " + e.Message);
                return;
            }
            new Thread(Watch) { IsBackground = true, Name = nameof(GCNotifier) }.Start();
        }

        private void Watch()
        {
            while (true)
            {
                if (GC.WaitForFullGCApproach() == GCNotificationStatus.Succeeded)
                    _logger.OnFullGCApproach();
                if (GC.WaitForFullGCComplete() == GCNotificationStatus.Succeeded)
                    _logger.OnFullGCComplete();
            }
        }
    }

    public class GCLogger
    {
        public void OnFullGCApproach()
        {
            LogSessions.Main.LogMessage($"Full GC approaching, memory {GC.GetTotalMemory(false) / (1024 * 1024)} MB");
        }

        public void OnFullGCComplete()
        {
            LogSessions.Main.LogMessage($"Full GC complete ({GC.CollectionCount(2)}), memory {GC.GetTotalMemory(false) / (1024 * 1024)} MB");
        }
    }
}
