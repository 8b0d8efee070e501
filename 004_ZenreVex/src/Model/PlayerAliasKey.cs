using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Names a single player or an alias of several.
    /// </summary>
    public struct PlayerAliasKey
    {
        public NicknameRoom SinglePlayer { get; set; }

        /// <summary>
        /// 0 for a single player.
        /// </summary>
        public int AliasId { get; set; }

        public bool IsAlias => AliasId != 0;

        /// <summary>
        /// The alias's name or the player's nickname, looked up on every read.
        /// </summary>
        public string TitleUncached => IsAlias ? AliasId.GetEntity<PlayerAlias>()?.Name : SinglePlayer.Nickname;
    }
}
