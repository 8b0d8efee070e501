using System;
using System.Collections.Generic;
using System.IO;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The hands the user marked, by id.
    /// </summary>
    public interface IMarkedHandsProvider
    {
        HashSet<long> MarkedHandsIds { get; }
    }

    /// <summary>
    /// Keeps the marked hands in Config\MarkedHands.cfg under the working directory.
    /// </summary>
    public class MarkedHandsProvider : IMarkedHandsProvider
    {
        private static string FilePath => Path.Combine(Environment.CurrentDirectory, "Config", "MarkedHands.cfg");

        public HashSet<long> MarkedHandsIds { get; private set; } = new HashSet<long>();

        public MarkedHandsProvider Load()
        {
            MarkedHandsIds = new SaveLoadObjectProto().TryLoadObject<HashSet<long>>(FilePath) ?? new HashSet<long>();
            return this;
        }
    }
}
