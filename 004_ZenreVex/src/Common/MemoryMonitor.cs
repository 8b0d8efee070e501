/*
 * Measures the process's private memory in MB on a timer and passes it to a policy that warns only
 * when usage rises past the limit. Start must be called before any check runs; the policy
 * remembers whether the last check was over.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Gurock.SmartInspect;
using ZenreVex.Telemetry;

namespace ZenreVex.Common
{
    /// <summary>
    /// Checks the memory the program uses against a policy at the given interval.
    /// </summary>
    public class MemoryMonitor
    {
        private readonly ImportMemoryLimitPolicy _policy;
        private readonly int _intervalMs;
        private readonly Session _session;
        private Timer _timer;

        public MemoryMonitor(ImportMemoryLimitPolicy policy, int intervalMs, Session session)
        {
            _policy = policy;
            _intervalMs = intervalMs;
            _session = session;
        }

        public MemoryMonitor Start()
        {
            // The first check comes one interval after Start and then repeats every interval, on a
            // thread-pool thread.
            _timer = new Timer(x => Check(), null, _intervalMs, _intervalMs);
            return this;
        }

        private void Check()
        {
            // Divides bytes by 1024*1024, so 524288000 bytes becomes 500 MB.
            using (var process = Process.GetCurrentProcess())
                _policy.Check(process.PrivateMemorySize64 / (1024f * 1024f), _session);
        }
    }

    /// <summary>
    /// The memory the import may take, in MB; going over it is logged once per crossing.
    /// </summary>
    public class ImportMemoryLimitPolicy
    {
        private readonly float _limitMb;

        public bool IsLimitReached { get; private set; }

        public ImportMemoryLimitPolicy(float limitMb)
        {
            _limitMb = limitMb;
        }

        public void Check(float usedMb, Session session)
        {
            var isReached = usedMb > _limitMb;
            // With a 500 MB limit, reading 510 after 490 warns once; 520 next stays silent until
            // usage falls to 500 or less.
            if (isReached && !IsLimitReached)
            {
                session.LogWarning($"Memory limit reached: {usedMb:F0} of {_limitMb:F0} MB");
                Telemetric.TrackEventOnce(TeleEvents.MemoryLimitReahed);
            }
            IsLimitReached = isReached;
        }
    }
}
