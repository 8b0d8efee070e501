using System;
using System.Linq;
using JalriVo;
using JalriVo.LiveActions;
using Xunit;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class LiveTests
    {
        private static JalriVo.ActionLive Act(int seat, ActionType type, double? amount = null, double? raiseDifference = null, bool allin = false)
        {
            return new JalriVo.ActionLive {SeatNmb = seat, Type = type, Amount = amount, RaiseAmountDifference = raiseDifference, IsAllin = allin};
        }

        /// <summary>
        /// Blinds 1/2: Ann (button, 100) raises to 6, Ben (SB) folds, Cid (BB, 30) calls; on the
        /// flop Cid checks, Ann bets 10, Cid raises all-in to 24 and Ann calls; Ann's queens beat
        /// Cid's jacks for a pot of 61.
        /// </summary>
        private static LiveHandActions LiveHand()
        {
            var start = new StartHandLive {Date = new DateTime(2026, 12, 14, 10, 0, 0), GameNumber = 42, TableName = "T1", TableSize = 6, SBAmount = 1, BBAmount = 2};
            start.Seats.Add(new PlayerSeatInfoLive {SeatNmb = 1, Nickname = "Ann", Stacksize = 100, IsDealer = true});
            start.Seats.Add(new PlayerSeatInfoLive {SeatNmb = 2, Nickname = "Ben", Stacksize = 100, PostedSmallBlind = true});
            start.Seats.Add(new PlayerSeatInfoLive {SeatNmb = 3, Nickname = "Cid", Stacksize = 30, PostedBigBlind = true});
            var summary = new SummaryLive();
            summary.AddPotWon(1, 61);
            summary.AddPocketCards(1, "QsQh");
            summary.AddPocketCards(3, "JcJd");
            return new LiveHandActions
            {
                StartHandLive = start,
                Actions =
                {
                    Act(1, ActionType.Raise, 6, 4), Act(2, ActionType.Fold), Act(3, ActionType.Call, 4),
                    new DealLive {Street = Street.Flop, Board = "AhKd2c"},
                    Act(3, ActionType.Check), Act(1, ActionType.Bet, 10), Act(3, ActionType.Raise, 24, 14, true), Act(1, ActionType.Call, 14),
                    new DealLive {Street = Street.Turn, Board = "AhKd2c7s"},
                    new DealLive {Street = Street.River, Board = "AhKd2c7s3h"},
                    new ShowedCardsLive {SeatNmb = 3, PoketCards = "JcJd"},
                    summary
                }
            };
        }

        [Fact]
        public void LiveHandBecomesAProcessedHand()
        {
            Hand hand = new LiveActionsToHandConverter().Convert(LiveHand());

            Assert.Equal(new[] {Positions.BTN, Positions.SB, Positions.BB}, new[] {"Ann", "Ben", "Cid"}.Select(x => hand.FindPlayer(x).Position).ToArray());
            Assert.Equal(61, hand.FinalPotSize);
            Assert.Equal(31, hand.FindPlayer("Ann").AmountWonInHand);
            Assert.Equal(-30, hand.FindPlayer("Cid").AmountWonInHand);
            Assert.Equal(new[] {131.0, 99, 0}, new[] {"Ann", "Ben", "Cid"}.Select(x => hand.FindPlayer(x).StacksizeOnHandsEnd).ToArray());
            Assert.Equal("AhKd2c7s3h", hand.Board);
            var flop = hand.GetStreetData(Streets.Flop).Actions;
            Assert.Equal(new[] {0.0, 10, 24, 14}, flop.Select(x => x.AmountInvestedByAction).ToArray());
            Assert.Equal(6, hand.GetStreetData(Streets.Preflop).Actions[0].AmountInvestedByAction);
        }
    }
}
