using System;

namespace ZenreVex.Live
{
    /// <summary>
    /// Keeps the hand-history text of live hands, one file a table and day.
    /// </summary>
    public interface ILiveHandsSaver
    {
        void SaveLiveHh(string hh, DateTime datePlayer, string tableName, string roomName);
    }
}
