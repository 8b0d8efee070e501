using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// A player or a set of players (an alias).
    /// </summary>
    public interface IPlayersProvider
    {
        IEnumerable<NicknameRoom> GetPlayers();
    }
}
