/*
 * Carries the winnings summary of one player or one alias and derives display values from it. Add
 * folds another instance's summary into this one, so several records can be summed into a single
 * total.
 */
using System.Collections.Generic;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public class PlayerHandsData
    {
        private NicknameRoom _player;
        private PlayerWinningsSummary _winningsSummary;

        public NicknameRoom Player
        {
            get => _player;
            set => _player = value;
        }

        public int AliasId;

        /// <summary>
        /// Adds cash and tournament hands. For example, 120 cash hands and 30 tournament hands give
        /// 150. With no summary yet the count is 0.
        /// </summary>
        public int HandsCount => WinningsSummary != null
            ? WinningsSummary.CashWinData.HandsCount + WinningsSummary.TournamentsWinData.HandsCount
            : 0;

        public PlayerWinningsSummary WinningsSummary
        {
            get => _winningsSummary;
            set => _winningsSummary = value;
        }

        public PlayerAliasKey PlayerAliasKey => new PlayerAliasKey {AliasId = AliasId, SinglePlayer = Player};

        /// <summary>
        /// An AliasId of 0 marks a single player, and PlayerAliasKey and PlayerTitle branch on
        /// that.
        /// </summary>
        public bool IsAlias => AliasId != 0;

        public List<NicknameRoom> GetAliasPlayers => AliasId.GetEntityOrThrow<PlayerAlias>().Players;

        public string PlayerTitle => !IsAlias ? Player.Nickname : AliasId.GetEntityOrThrow<PlayerAlias>().Name;

        /// <summary>
        /// The first merge into an instance with no summary takes the result of Clone() on the
        /// incoming summary rather than its reference. If both summaries are null the summary stays
        /// null. Returns this so merges can be chained.
        /// </summary>
        public PlayerHandsData Add(PlayerHandsData data)
        {
            if (WinningsSummary == null)
                WinningsSummary = data.WinningsSummary?.Clone();
            else if (data.WinningsSummary != null)
            {
                WinningsSummary.CashWinData.Add(data.WinningsSummary.CashWinData);
                WinningsSummary.TournamentsWinData.Add(data.WinningsSummary.TournamentsWinData);
            }
            return this;
        }
    }
}
