using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Names a single player or an alias of several.
    /// </summary>
    public struct PlayerAliasKey
    {
        public NicknameRoom SinglePlayer { get; set; }
    }
}
