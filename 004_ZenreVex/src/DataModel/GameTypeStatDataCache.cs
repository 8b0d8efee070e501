using Common;
using ZenreVex.Poker;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Caches stats per game type id. Psd must be set before the first lookup, because build reads
    /// it.
    /// </summary>
    public class GameTypeStatDataCache : KeyValueCache<int, GameTypeStatData>
    {
        public PlayerStatisticsData Psd { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GameTypeStatData build(int gameTypeId)
        {
            return build(null, ConfigGameTypes.I.FindGameType(gameTypeId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GameTypeStatData build(GameTypeStatData summ, GameTypeOption gameType)
        {
            // An unknown game type leaves summ unchanged, so an unknown id yields null.
            if (gameType == null) return summ;

            summ = summ ?? new GameTypeStatData();
            GameTypeStatData found = Psd.GetGameTypeData(gameType.Id);

            var subTypes = ConfigGameTypes.I.GetSubtypes(gameType).ToList();
            if (subTypes.Count == 0)
                return found;

            if (found != null)
                summ.CombineWith(found);
            foreach (var gt in subTypes)
                build(summ, gt);

            return summ;
        }
    }
}
