using System.Collections.Generic;
using ClientServerCommon;

namespace ZenreVex.Common.Providers
{
    /// <summary>
    /// The program's external links (site, help, purchase...) by name, as the server gives them.
    /// </summary>
    public static class ExternalUrlProvider
    {
        public static Dictionary<string, string> Links = new Dictionary<string, string>();

        public static void ReadLinksFromVersionInfo(VersionInfoAnswer versionInfo)
        {
            Links = versionInfo.Links;
        }
    }
}
