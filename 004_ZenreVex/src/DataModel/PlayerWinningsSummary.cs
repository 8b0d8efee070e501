/*
 * Splits a player's results into a cash part and a tournament part. The constructor creates both
 * parts empty. FromPlayerInHand sends a single hand into one of the two parts, and
 * FromTournamentSummary fills the tournament part from summary data. Clone deep-copies both parts,
 * and TotalHandsCount adds their hand counts.
 */
using System.Runtime.CompilerServices;

using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    [ProtoBuf.ProtoContract]
    public class PlayerWinningsSummary
    {
        #region Members

        private PlayerStatisticsWinData _cashWinData;

        private TournamentsWinData _tournamentsWinData;

        #endregion

        /// <summary>
        /// Both parts exist from the start, so TotalHandsCount and the factory methods can read
        /// them without null checks.
        /// </summary>
        public PlayerWinningsSummary()
        {
            _cashWinData = new PlayerStatisticsWinData();
            _tournamentsWinData = new TournamentsWinData();
        }

        #region Properties

        [ProtoBuf.ProtoMember(1)]
        public PlayerStatisticsWinData CashWinData { [MethodImpl(MethodImplOptions.NoInlining)] get { return _cashWinData; } [MethodImpl(MethodImplOptions.NoInlining)] set { _cashWinData = value; } }
        [ProtoBuf.ProtoMember(2)]
        public TournamentsWinData TournamentsWinData { [MethodImpl(MethodImplOptions.NoInlining)] get { return _tournamentsWinData; } [MethodImpl(MethodImplOptions.NoInlining)] set { _tournamentsWinData = value; } }

        /// <summary>
        /// Adds the hand counts of both parts.
        /// </summary>
        public int TotalHandsCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return CashWinData.HandsCount + TournamentsWinData.HandsCount; } }

        #endregion

        #region Methods
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerWinningsSummary FromPlayerInHand(PlayerInHand player, Hand hand)
        {
            var summary = new PlayerWinningsSummary();

            // A tournament hand is recorded only in the tournament part and leaves the cash part
            // empty. A cash hand replaces the empty cash part with a one-hand record.
            if (hand.IsTourney)
            {
                summary.TournamentsWinData.HandsCount = 1;
                // A result is recorded only when the player left the tournament. For points
                // tournaments the prize and buy-in are both passed as 0, so play points add
                // nothing to money results.
                if (player.TournamentInfo.LeftTournament)
                    summary.TournamentsWinData.OnFinishedTournament(hand.TournamentInfo.Currency == Currencies.Points ? 0 : player.TournamentInfo.Prize, hand.TournamentInfo.Currency == Currencies.Points ? 0 : hand.TournamentInfo.BuyInWithRake);
                // A rebuy is recorded only when its amount is positive.
                if (player.TournamentInfo.RebuyAmount > 0)
                    summary.TournamentsWinData.OnDidRebuy(player.TournamentInfo.RebuyAmount, player.TournamentInfo.RebuysCount);

                // A bounty is recorded only when it is positive, and it is passed together with
                // the buy-in including rake.
                if (player.TournamentInfo.Bounty > 0)
                    summary.TournamentsWinData.AddBounty(player.TournamentInfo.Bounty, hand.TournamentInfo.BuyInWithRake);
            }
            else
                summary.CashWinData = PlayerStatisticsWinData.FromPlayerInHand(player, hand);

            return summary;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerWinningsSummary Clone()
        {
            // Both parts are cloned, so changing the copy leaves this summary unchanged.
            return new PlayerWinningsSummary() { CashWinData = CashWinData.Clone(), TournamentsWinData = TournamentsWinData.Clone() };
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerWinningsSummary FromTournamentSummary(PlayerTournamentSummaryParseData playerSummary, TournamentSummaryParseData tournamentSummary)
        {
            // Unlike FromPlayerInHand, this method sets no hand count and leaves the cash part
            // empty.
            var summary = new PlayerWinningsSummary();

            // The prize and buy-in are converted from the tournament's currency into the currency
            // the summary's tournament data uses.
            var buyInWithRake = tournamentSummary.BuyInWithRake.ConvertCurrencies(tournamentSummary.Currency, summary.TournamentsWinData.Currency);
            summary.TournamentsWinData.OnFinishedTournament(playerSummary.Prize.ConvertCurrencies(tournamentSummary.Currency, summary.TournamentsWinData.Currency), buyInWithRake);

            return summary;
        }

        #endregion
    }
}
