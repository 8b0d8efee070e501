namespace ZenreVex.Hud
{
    /// <summary>
    /// Tells whether a window title is a table's title that the room's title reader can read.
    /// </summary>
    public interface IVerifyTableTitle
    {
        bool IsTableTitle(string tableTitle);
    }
}
