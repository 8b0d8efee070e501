using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Replayer.Chips
{
    /// <summary>
    /// Turns an amount into the chips of a profile's set, and chips into the heaps drawn at a seat.
    /// </summary>
    public static class ChipHelper
    {
        /// <summary>
        /// The fewest chips that make up amount, largest first, e.g. 37 from 25, 5 and 1 gives
        /// 25, 5, 5, 1, 1; a rest smaller than the smallest chip is left out.
        /// </summary>
        public static List<ReplayerChip> GetChips(double amount, List<ReplayerChip> chips)
        {
            var result = new List<ReplayerChip>();
            double rest = amount;
            foreach (ReplayerChip chip in chips.OrderByDescending(x => x.Value))
            {
                // The tolerance keeps 0.3 - 0.1 - 0.1 - 0.1 from leaving a chip out.
                while (chip.Value > 0 && rest >= chip.Value - 1e-9)
                {
                    result.Add(chip);
                    rest -= chip.Value;
                }
            }
            return result;
        }

        /// <summary>
        /// One heap a chip value, at most maxChipsInHeap chips high and at most maxHeaps heaps;
        /// chips that do not fit are not drawn.
        /// </summary>
        public static List<List<ReplayerChip>> GetChipHeaps(List<ReplayerChip> chips, int maxHeaps, int maxChipsInHeap)
        {
            var heaps = new List<List<ReplayerChip>>();
            foreach (var sameValue in chips.GroupBy(x => x.Value))
            {
                var chipsOfValue = sameValue.ToList();
                for (int i = 0; i < chipsOfValue.Count && heaps.Count < maxHeaps; i += maxChipsInHeap)
                    heaps.Add(chipsOfValue.Skip(i).Take(maxChipsInHeap).ToList());
            }
            return heaps;
        }
    }
}
