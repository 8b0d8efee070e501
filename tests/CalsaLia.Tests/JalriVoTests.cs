/*
 * Checks JalriVo's live hand data and turn tracking. Verify throws InvalidOperationException for a
 * raise without a raise difference, for a board whose length does not fit its street, and for a
 * seat numbered beyond the table size. LiveDynamicHandState reports who acts next as actions and
 * street changes come in. StartHand builds the four-seat hand the tests share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalriVo;
using Xunit;

namespace CalsaLia.Tests
{
    public class JalriVoTests
    {
        /// <summary>
        /// Seat 1 A holds the button, seat 2 B the small blind of 1, seat 3 C the big blind of 2,
        /// and seat 4 D. Each call builds new objects, so a test may change them.
        /// </summary>
        static StartHandLive StartHand() => new StartHandLive {
            GameNumber = 1, TableSize = 4, SBAmount = 1, BBAmount = 2,
            Seats = new List<PlayerSeatInfoLive> {
                new PlayerSeatInfoLive { SeatNmb = 1, Nickname = "A", IsDealer = true },
                new PlayerSeatInfoLive { SeatNmb = 2, Nickname = "B", PostedSmallBlind = true },
                new PlayerSeatInfoLive { SeatNmb = 3, Nickname = "C", PostedBigBlind = true },
                new PlayerSeatInfoLive { SeatNmb = 4, Nickname = "D" }
            }
        };

        [Fact]
        public void RaiseVerifiesAlsoWhenClonedAndFailsWithoutDifference()
        {
            // A raise to 6 over the big blind of 2 is a difference of 4.
            var raise = new ActionLive { SeatNmb = 3, Type = ActionType.Raise, IsAllin = false, Amount = 6, RaiseAmountDifference = 4 };
            raise.Verify();
            ((IVerifiableLiveAction) raise.Clone()).Verify();

            raise.RaiseAmountDifference = null;
            Assert.Throws<InvalidOperationException>(() => raise.Verify());
        }

        [Fact]
        public void DealVerifiesTheBoardLengthOfItsStreet()
        {
            // A flop board has three cards, six characters. The same board fails on the turn,
            // which needs four.
            new DealLive { Street = Street.Flop, Board = "AhKd2c" }.Verify();
            Assert.Throws<InvalidOperationException>(() => new DealLive { Street = Street.Turn, Board = "AhKd2c" }.Verify());
        }

        [Fact]
        public void StartedHandVerifiesAndFailsWithASeatOutsideTheTable()
        {
            var startHand = StartHand();
            startHand.Verify();

            // Seat 5 lies outside a table of four.
            startHand.Seats[3].SeatNmb = 5;
            Assert.Throws<InvalidOperationException>(() => startHand.Verify());
        }

        [Fact]
        public void NextSeatToActFollowsTheHandAndSkipsTheFoldedPlayer()
        {
            var hand = new LiveDynamicHandState(StartHand());
            // Preflop, the first to act sits after the big blind: D in seat 4.
            var next = new List<string> { hand.NextPlayersToAct().First() };

            // The last argument is the acting player's seat. The amount is 0 for the fold and 2,
            // the big-blind level, for each call and check.
            hand.HandlePlayersActionChanged("D", ActionType.Fold, 0, 4);
            next.Add(hand.NextPlayersToAct().First());
            hand.HandlePlayersActionChanged("A", ActionType.Call, 2, 1);
            next.Add(hand.NextPlayersToAct().First());
            hand.HandlePlayersActionChanged("B", ActionType.Call, 2, 2);
            hand.HandlePlayersActionChanged("C", ActionType.Check, 2, 3);
            next.Add(hand.NextPlayersToAct().First());

            Assert.Equal(new[] { "D", "A", "B", "A" }, next);

            hand.HandleStreetChanged(Street.Flop);
            // On the flop the order starts after the button and skips D, who folded.
            Assert.Equal(new[] { "B", "C", "A" }, hand.NextPlayersToAct());
        }
    }
}
