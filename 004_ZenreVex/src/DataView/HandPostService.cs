using System.Net;
using System.Threading.Tasks;
using ZenreVex.Common.Providers;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Posts a hand history to the hand-sharing address that the version server names
    /// ("HandPost" among its links) and gives back the link it answers with.
    /// </summary>
    public static class HandPostService
    {
        public const string LinkName = "HandPost";

        /// <summary>
        /// Null when no address is known or the post fails.
        /// </summary>
        public static async Task<string> Post(string handHistory)
        {
            if (!ExternalUrlProvider.Links.TryGetValue(LinkName, out var url))
                return null;

            try
            {
                using (var client = new WebClient())
                {
                    return (await client.UploadStringTaskAsync(url, handHistory))?.Trim();
                }
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
