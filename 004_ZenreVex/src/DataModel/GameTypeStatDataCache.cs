/*
 * Supplies statistics per game type and fills the cache on a miss. It looks the game type up in
 * the configuration and sums the player's data for that type and every subtype beneath it, depth
 * first. Each step reads from Psd, so Psd has to be set before any item loads.
 */
using Common;
using ZenreVex.Poker;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    public class GameTypeStatDataCache : KeyValueCache<int, GameTypeStatData>
    {
        public PlayerStatisticsData Psd { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override GameTypeStatData LoadItem(int gameTypeId)
        {
            // An unknown id gives build a null game type, which returns the null starting sum, so
            // the loaded value is null.
            return build(null, ConfigGameTypes.I.FindGameType(gameTypeId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private GameTypeStatData build(GameTypeStatData summ, GameTypeOption gameType)
        {
            if (gameType == null) return summ;

            GameTypeStatData found = Psd.GetGameTypeData(gameType.Id);

            var subTypes = ConfigGameTypes.I.GetSubtypes(gameType).ToList();
            // A type with no subtypes asked for itself is its own data; as a subtype it is added
            // to the sum below.
            if (subTypes.Count == 0 && summ == null)
                return found;

            // Only the outermost call creates the sum, and recursive calls pass it along, so every
            // level of subtypes adds into this one object.
            summ = summ ?? new GameTypeStatData();

            if (found != null)
                summ.CombineWith(found);
            foreach (var gt in subTypes)
                build(summ, gt);

            return summ;
        }
    }
}
