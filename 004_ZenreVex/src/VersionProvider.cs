using System;
using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>
    /// The running version, and what the server said of it.
    /// </summary>
    public static class VersionProvider
    {
        public static Version VersionString => typeof(VersionProvider).Assembly.GetName().Version;

        public static VersionInfoAnswer VersionInfo;
    }
}
