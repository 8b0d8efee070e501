using ClientServerCommon;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Reads the game and the table name from a room's table window title.
    /// </summary>
    public interface ITableTitleDataHelper
    {
        TableTitleData GetData(string tableTitle);
    }
}
