using System;
using System.IO;

namespace ZenreVex.Common.Providers
{
    /// <summary>
    /// The user's serial key, kept in Config\SerialKey.txt under the working directory; null when
    /// there is none.
    /// </summary>
    public static class SerialKeyProvider
    {
        private static string FilePath => Path.Combine(Environment.CurrentDirectory, "Config", "SerialKey.txt");

        public static string SerialKey
        {
            get
            {
                if (!File.Exists(FilePath))
                    return null;
                var key = File.ReadAllText(FilePath).Trim();
                return key.Length == 0 ? null : key;
            }
        }
    }
}
