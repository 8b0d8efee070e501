/*
 * Records which versions have had their first-start work run. IsRunned checks the stored list, and
 * OnRunned appends a version and saves at once.
 */
using System.Collections.Generic;
using Common;
using ProtoBuf;

namespace ZenreVex
{
    /// <summary>
    /// The versions whose first-start work has been done.
    /// </summary>
    [ProtoContract]
    public class ConfigUpdates : SingleFileObject<ConfigUpdates>
    {
        public static ConfigUpdates I => _instance ?? (_instance = new ConfigUpdates().Load());
        private static ConfigUpdates _instance;

        [ProtoMember(1)]
        public List<string> RunnedVersions = new List<string>();

        public bool IsRunned(string version)
        {
            return RunnedVersions.Contains(version);
        }

        public void OnRunned(string version)
        {
            // A version added twice is stored twice, and IsRunned still answers true.
            RunnedVersions.Add(version);
            Save();
        }
    }
}
