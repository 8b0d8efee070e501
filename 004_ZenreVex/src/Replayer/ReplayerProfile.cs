using System.Collections.Generic;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The look of the replayer: a folder with the chip images and how many chips a bet shows.
    /// </summary>
    public class ReplayerProfile
    {
        public string RootDir;
        public List<ReplayerChip> Chips = new List<ReplayerChip>();
        public int MaxChipHeapsInBet = 4;
        public int MaxChipsInHeap = 10;

        /// <summary>
        /// The profile that the replayer starts with, its chips from 0.01 to 25000.
        /// </summary>
        public static ReplayerProfile Default
        {
            get
            {
                var profile = new ReplayerProfile { RootDir = @"Replayer\Default\" };
                foreach (double value in new[] { 0.01, 0.05, 0.25, 1, 5, 25, 100, 500, 1000, 5000, 25000 })
                    profile.Chips.Add(new ReplayerChip { Value = value, FileName = $"chip_{value.ToString(System.Globalization.CultureInfo.InvariantCulture)}.png" });
                return profile;
            }
        }
    }
}
