namespace ZenreVex.Import
{
    /// <summary>
    /// The import of hand histories as the rooms write them. The worker that watches the rooms'
    /// folders is not in this build, so nothing starts it and it reports not started; the HUD
    /// then ignores imported hands.
    /// </summary>
    public static class AutoImportWorker
    {
        public static bool IsStarted { get; private set; }
    }
}
