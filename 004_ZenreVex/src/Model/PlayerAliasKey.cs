using ZenreVex.Common;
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

        public string TitleUncachedOrThrow => IsAlias ? AliasId.GetEntityOrThrow<PlayerAlias>().Name : SinglePlayer.Nickname;

        /// <summary>
        /// Names neither a player nor an alias.
        /// </summary>
        public bool IsDefault() => !IsAlias && SinglePlayer.Nickname == null;

        /// <summary>
        /// Whether the nickname is this player's or one of the alias's accounts.
        /// </summary>
        public bool ContainsPlayerUncached(string nickname) =>
            IsAlias ? AliasId.GetEntity<PlayerAlias>()?.Players.Exists(x => x.Nickname == nickname) == true : SinglePlayer.Nickname == nickname;

        public static PlayerAliasKey FromSinglePlayer(NicknameRoom player) => new PlayerAliasKey { SinglePlayer = player };

        public static PlayerAliasKey FromSinglePlayer(string nickname, Rooms room) => FromSinglePlayer(nickname.ToNicknameRoom(room));
    }

    public static class PlayerAliasKeyExtensions
    {
        public static PlayerAliasKey ToPlayerAliasKey(this string nickname, Rooms room) => PlayerAliasKey.FromSinglePlayer(nickname, room);
    }
}
