using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public static class AliasHelper
    {
        /// <summary>
        /// The alias that holds the player, or null.
        /// </summary>
        public static PlayerAlias FindIntegratedAlias(string nickname, Rooms room)
        {
            NicknameRoom player = nickname.ToNicknameRoom(room);
            return RepositoriesContainer.PlayerAliases?.ListObjects.FirstOrDefault(x => x.Players.Contains(player));
        }

        /// <summary>
        /// The statistics of the players together (statistics and report rows); null when none
        /// of them has any.
        /// </summary>
        public static Task<PlayerStatisticsData> GetPlayersPsdAsync(List<NicknameRoom> players)
        {
            return Task.Run(() =>
            {
                PsdCache cache = Workflow.GetOrThrow<PsdCache>();
                List<PlayerStatisticsData> psds = players.Select(cache.GetPsd).Where(x => x != null).ToList();
                if (psds.Count == 0)
                    return null;
                if (players.Count == 1)
                    return psds[0];

                var result = new PlayerStatisticsData { AliasPlayers = players };
                psds.ForEach(x => result.AddData(x, true));
                return result;
            });
        }
    }
}
