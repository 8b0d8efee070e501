using System.IO;
using Common;
using Newtonsoft.Json;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public interface IColorMarkersProvider
    {
        /// <summary>
        /// The marker the user set on the player, or null.
        /// </summary>
        ColorMarker GetMarkerSetByUser(PlayerAliasKey key);
    }

    public class ColorMarkerChangedEventArgs
    {
        public PlayerAliasKey PlayerAliasKey;
    }

    /// <summary>
    /// Reads the markers the user set on players, one file a player (PlayerColorMarker's folder).
    /// </summary>
    public class ColorMarkersProvider : IColorMarkersProvider
    {
        public ColorMarker GetMarkerSetByUser(PlayerAliasKey key)
        {
            if (key.IsAlias)
                return null;
            var path = Path.Combine(PathsProvider.GetAbsoluteDir<PlayerColorMarker>(),
                key.SinglePlayer.Nickname.ReplaceRestrictedCharsInFileName() + "," + key.SinglePlayer.Room.ToAbbreviation() + PathsProvider.GetExtension<PlayerColorMarker>());
            return File.Exists(path) ? JsonConvert.DeserializeObject<PlayerColorMarker>(File.ReadAllText(path))?.ColorMarker : null;
        }
    }
}
