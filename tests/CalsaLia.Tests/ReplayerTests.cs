/*
 * Steps one hand of three players through the replayer's view model and checks seats, board and
 * pot after each move. The hand is built by hand, processed, then passed to ReplayerViewModel,
 * whose CurrentHand is moved forward, back, to a street and to the end. The seat summary from
 * State() is compared after each move.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace CalsaLia.Tests
{
    public class ReplayerTests
    {
        /// <summary>
        /// Amount is what this one action adds, not the street total: Amy's preflop call is 2
        /// because her 1 blind is already in. Folds and checks keep the default 0.
        /// </summary>
        private static ActionInHand Act(string nickname, Streets street, ActionTypes type, double amount = 0)
        {
            return new ActionInHand {Nickname = nickname, Street = street, Type = type, Amount = amount};
        }

        /// <summary>
        /// Blinds 0.5/1: Zed (button) raises to 3, Bob folds the small blind, Amy calls; Zed bets 4
        /// on the flop and Amy calls; the turn is checked; Zed folds to Amy's river bet of 10.
        /// </summary>
        [Fact]
        public void SteppingAHandShowsStacksActionsAndTheBoardStreetByStreet()
        {
            var hand = new Hand {Room = Rooms.PokerStars, HhFormatRoom = Rooms.PokerStars, TableSize = 6, SBAmount = 0.5, BBAmount = 1, GameTypeOption = new GameTypeOption()};
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Zed", SeatNmb = 1, IsDealer = true, InitialStacksize = 100});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Bob", SeatNmb = 2, PostedSmallBlindFirst = true, PostedSmallBlindAmount = 0.5, InitialStacksize = 100});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Amy", SeatNmb = 3, PostedBigBlindFirst = true, PostedBigBlindAmount = 1, InitialStacksize = 100});
            hand.StreetDatas.Add(new StreetData {Street = Streets.Preflop, Actions = {Act("Zed", Streets.Preflop, ActionTypes.Raise, 3), Act("Bob", Streets.Preflop, ActionTypes.Fold), Act("Amy", Streets.Preflop, ActionTypes.Call, 2)}});
            hand.StreetDatas.Add(new StreetData {Street = Streets.Flop, StreetBoardCards = "AhKs7d".ReadCards(), Actions = {Act("Amy", Streets.Flop, ActionTypes.Check), Act("Zed", Streets.Flop, ActionTypes.Bet, 4), Act("Amy", Streets.Flop, ActionTypes.Call, 4)}});
            hand.StreetDatas.Add(new StreetData {Street = Streets.Turn, StreetBoardCards = "2c".ReadCards(), Actions = {Act("Amy", Streets.Turn, ActionTypes.Check), Act("Zed", Streets.Turn, ActionTypes.Check)}});
            hand.StreetDatas.Add(new StreetData {Street = Streets.River, StreetBoardCards = "9h".ReadCards(), Actions = {Act("Amy", Streets.River, ActionTypes.Bet, 10), Act("Zed", Streets.River, ActionTypes.Fold)}});
            // 14.5 is everything that was called: 0.5 + 3 + 3 + 4 + 4. Amy's uncalled river bet of
            // 10 is not part of it.
            hand.FindPlayer("Amy").PotWonAtSd = 14.5;
            hand.Process(new RegHelper_EveryoneFish());

            var replayer = new ReplayerViewModel(new[] {hand}, "Zed");
            ReplayerHandViewModel view = replayer.CurrentHand;
            // Each seat reads nickname:stack/bet/last action, with "/folded" added once the player
            // has folded.
            string State() => string.Join(" ", view.Seats.Select(x => $"{x.Nickname}:{x.Stacksize}/{x.BetAmount}/{x.LastAction?.ToString() ?? "-"}{(x.IsFolded ? "/folded" : "")}"));

            // The state after each step. The fourth step moves to the flop: bets go to the pot and
            // last actions clear, while Bob stays folded.
            var expected = new List<string>
            {
                "Zed:97/3/Raise Bob:99.5/0.5/- Amy:99/1/-",
                "Zed:97/3/Raise Bob:99.5/0.5/Fold/folded Amy:99/1/-",
                "Zed:97/3/Raise Bob:99.5/0.5/Fold/folded Amy:97/3/Call",
                "Zed:97/0/- Bob:99.5/0/-/folded Amy:97/0/-",
            };
            // The blinds are already posted before the first step, so Bob shows 99.5/0.5 and Amy
            // 99/1.
            Assert.Equal("Zed:100/0/- Bob:99.5/0.5/- Amy:99/1/-", State());
            // The active seat is the one to act next: Zed first preflop, Amy first on the flop.
            Assert.True(view.GetSeat("Zed").IsActive);
            foreach (string state in expected)
            {
                view.OnNextAction();
                Assert.Equal(state, State());
            }
            Assert.Equal(Streets.Flop, view.CurrentStreet);
            Assert.Equal("AhKs7d", view.BoardCards.Select(x => x.Card).ToCardsString());
            // 6.5 = Zed's 3 + Amy's 3 + Bob's dead 0.5.
            Assert.Equal(6.5, view.Pot);
            Assert.True(view.GetSeat("Amy").IsActive);

            // Stepping back across the street boundary returns to the last preflop state and hides
            // the flop again.
            view.OnPreviousAction();
            Assert.Equal(expected[2], State());
            Assert.Empty(view.BoardCards);

            view.OnSwitchStreet(Streets.River);
            Assert.Equal("AhKs7d2c9h", view.BoardCards.Select(x => x.Card).ToCardsString());
            // 6.5 + 4 + 4 from the flop; the turn's checks add nothing.
            Assert.Equal(14.5, view.Pot);

            view.OnSkipToEnd();
            // Zed has 93 after his flop bet. Amy gets her uncalled 10 back and wins the 14.5 pot:
            // 93 + 14.5 = 107.5.
            Assert.Equal("Zed:93/0/Fold/folded Bob:99.5/0/-/folded Amy:107.5/0/Bet", State());
            Assert.Equal(new[] {"Amy"}, view.WinnersViewModels.Select(x => x.Nickname));
            // At the end of the hand there is no action left to step to.
            Assert.False(view.IsNextActionAvailable);
        }
    }
}
