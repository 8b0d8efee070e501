namespace ZenreVex.Hud
{
    /// <summary>
    /// Where the hand a HUD shows came from.
    /// </summary>
    public enum HandSources
    {
        Dynamic,
        AutoImport,
        Replayer
    }
}
