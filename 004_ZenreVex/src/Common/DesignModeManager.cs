namespace ZenreVex.Common
{
    /// <summary>
    /// Set while the editor's views are shown in a designer, where tables are not to be changed.
    /// </summary>
    public static class DesignModeManager
    {
        public static bool IsInDesignMode { get; set; }
    }
}
