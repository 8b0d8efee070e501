namespace ZenreVex
{
    /// <summary>
    /// Work to do once, on the first start of the given version; UpdateFirstRunner runs it.
    /// </summary>
    public interface IUpdateStartupHandler
    {
        string Version { get; }

        void OnUpdatedFirstRun();
    }
}
