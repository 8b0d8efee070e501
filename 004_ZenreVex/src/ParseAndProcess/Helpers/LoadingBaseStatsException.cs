using System;

namespace ZenreVex.ParseAndProcess.Helpers
{
    /// <summary>
    /// The players' base statistics are still loading; Hand.Process lets it through unwrapped.
    /// </summary>
    public class LoadingBaseStatsException : Exception
    {
    }
}
