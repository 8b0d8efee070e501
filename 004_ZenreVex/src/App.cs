namespace ZenreVex
{
    /// <summary>
    /// Program-wide switches of the tracker library. IsTestMode keeps the money amounts of the
    /// win graph, which a normal run leaves to the amounts in big blinds.
    /// </summary>
    public static class App
    {
        public static bool IsTestMode;
    }
}
