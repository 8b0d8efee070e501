using System;
using ZenreVex.Poker;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The colour marker of one player, one XML file a player in 2.0.
    /// </summary>
    [Serializable]
    public class PlayerColorMarker
    {
        public NicknameRoom Player;
        public ColorMarker ColorMarker;
    }

    [Serializable]
    public class NicknameRoom
    {
        public string Nickname;
        public Rooms Room;
    }
}
