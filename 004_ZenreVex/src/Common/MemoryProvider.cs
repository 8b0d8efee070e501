/*
 * Reads the machine's available physical memory in megabytes from a Windows performance counter,
 * and logs one reading to the given session when constructed.
 */
using System.Diagnostics;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    /// <summary>
    /// The machine's free physical memory, from the "Memory" performance counter.
    /// </summary>
    public class MemoryProvider
    {
        private readonly PerformanceCounter _availableMemoryCounter;

        public MemoryProvider(Session session)
        {
            _availableMemoryCounter = new PerformanceCounter("Memory", "Available MBytes");
            session.LogMessage("Memory counter: {0} MB available", _availableMemoryCounter.NextValue());
        }

        /// <summary>
        /// Each call takes a fresh sample of the same counter.
        /// </summary>
        public float GetAvailableMemoryMb()
        {
            return _availableMemoryCounter.NextValue();
        }
    }
}
