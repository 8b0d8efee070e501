using Microsoft.Win32;

namespace ZenreVex.Common
{
    public static class DotNetVersionHelper
    {
        /// <summary>
        /// Whether .NET Framework 4.6 or later is installed: its release number (393295 for 4.6)
        /// in the registry.
        /// </summary>
        public static bool Is46RCOrHigher()
        {
            using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey("SOFTWARE\\Microsoft\\NET Framework Setup\\NDP\\v4\\Full\\"))
                return key?.GetValue("Release") is int release && release >= 393295;
        }
    }
}
