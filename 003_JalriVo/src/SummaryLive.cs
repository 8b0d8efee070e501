using System.Collections.Generic;
using System.Linq;

namespace JalriVo {
    /// <summary>
    /// The end of a hand: one entry per seat that won a pot, got a bet back or showed cards.
    /// </summary>
    public class SummaryLive : ILiveAction {
        public List<SummaryPlayerInfoLive> SummaryPlayerInfos = new List<SummaryPlayerInfoLive>();

        public double FinalPot => SummaryPlayerInfos.Sum(x => x.PotWon ?? 0.0);

        public SummaryPlayerInfoLive FindPlayerInfo(int seatNmb) => SummaryPlayerInfos.FirstOrDefault(x => x.SeatNmb == seatNmb);

        /// <summary>
        /// Pots won by one seat add up.
        /// </summary>
        public void AddPotWon(int seatNmb, double amount) {
            var info = getOrAddPlayerInfo(seatNmb);
            info.PotWon = (info.PotWon ?? 0.0) + amount;
        }

        public void AddPocketCards(int seatNmb, string cards) {
            getOrAddPlayerInfo(seatNmb).ShownCards = cards;
        }

        SummaryPlayerInfoLive getOrAddPlayerInfo(int seatNmb) {
            var info = FindPlayerInfo(seatNmb);
            if (info == null) {
                SummaryPlayerInfos.Add(info = new SummaryPlayerInfoLive { SeatNmb = seatNmb });
            }

            return info;
        }

        public override string ToString() => $"Pot {FinalPot}: {string.Join("; ", SummaryPlayerInfos)}";

        public ILiveAction Clone() => new SummaryLive {
            SummaryPlayerInfos = SummaryPlayerInfos.Select(x => x.Clone()).ToList()
        };
    }
}
