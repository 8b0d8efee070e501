/*
 * Builds poker hands by hand or reads one from the import data, runs Process on them with
 * RegHelper_EveryoneFish, and checks what processing derives. The derived values covered are
 * positions, uncalled bets and winnings, all-in equity, tournament places, VPIP and the hand plot.
 * It also checks hand verification, the refusal of a foreign hand history format and licence
 * coverage of stakes. Act and Street build the street data, and Street stamps each action with its
 * street before it is listed. Each test makes its own Hand, so the tests share no state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ClientServerCommon;
using Xunit;
using ZenreVex;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class HandTests
    {
        /// <summary>
        /// Amount is 0 for folds and checks. For a call it is the chips added by that action, so
        /// Amy's call of 2 on top of her blind of 1 matches Zed's raise to 3.
        /// </summary>
        private static ActionInHand Act(string nickname, ActionTypes type, double amount = 0)
        {
            return new ActionInHand {Nickname = nickname, Type = type, Amount = amount};
        }

        /// <summary>
        /// Every action is given the street of the StreetData that holds it. A null board leaves
        /// preflop without cards, and passing no actions gives an all-in runout street.
        /// </summary>
        private static StreetData Street(Streets street, string board, params ActionInHand[] actions)
        {
            foreach (ActionInHand x in actions)
                x.Street = street;
            return new StreetData {Street = street, StreetBoardCards = board?.ReadCards(), Actions = new List<ActionInHand>(actions)};
        }

        /// <summary>
        /// Blinds 0.5/1, seats listed in seat order and nicknames not in alphabetical order: Zed
        /// (button) raises to 3, Bob folds, Amy calls; Zed bets the flop, checks the turn and
        /// folds to Amy's river bet.
        /// </summary>
        private static Hand BuildHand()
        {
            var hand = new Hand
            {
                Room = Rooms.PokerStars, HhFormatRoom = Rooms.PokerStars, GameNumber = 7, TableSize = 6,
                SBAmount = 0.5, BBAmount = 1, GameTypeOption = new GameTypeOption()
            };
            // Process works out positions from the dealer flag and the posted-blind flags, which
            // makes Zed BTN, Bob SB and Amy BB.
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Zed", SeatNmb = 1, IsDealer = true, InitialStacksize = 100});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Bob", SeatNmb = 2, PostedSmallBlindFirst = true, PostedSmallBlindAmount = 0.5, InitialStacksize = 100});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Amy", SeatNmb = 3, PostedBigBlindFirst = true, PostedBigBlindAmount = 1, InitialStacksize = 100});
            hand.StreetDatas.Add(Street(Streets.Preflop, null, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Call, 2)));
            hand.StreetDatas.Add(Street(Streets.Flop, "AhKs7d", Act("Amy", ActionTypes.Check), Act("Zed", ActionTypes.Bet, 4), Act("Amy", ActionTypes.Call, 4)));
            hand.StreetDatas.Add(Street(Streets.Turn, "2c", Act("Amy", ActionTypes.Check), Act("Zed", ActionTypes.Check)));
            hand.StreetDatas.Add(Street(Streets.River, "9h", Act("Amy", ActionTypes.Bet, 10), Act("Zed", ActionTypes.Fold)));
            // The pot is 3 + 0.5 + 3 = 6.5 preflop, plus 4 + 4 on the flop, for 14.5. Amy's river
            // bet of 10 is never called, so 14.5 is all she wins at showdown.
            hand.FindPlayer("Amy").PotWonAtSd = 14.5;
            return hand;
        }

        [Fact]
        public void HandChecksPassAGoodHandAndCatchAnActionAfterAFold()
        {
            // Process fills in the derived data on the hand and returns it, which lets the call
            // chain.
            Hand hand = BuildHand().Process(new RegHelper_EveryoneFish());

            Assert.Equal(Positions.BTN, hand.FindPlayer("Zed").Position);
            Assert.Equal(Positions.SB, hand.FindPlayer("Bob").Position);
            Assert.Equal(Positions.BB, hand.FindPlayer("Amy").Position);
            // Amy's call in the big blind is out of position to the two who put chips in before her.
            Assert.True(hand.GetStreetData(Streets.Preflop).Actions[2].IsOutOfPositionToPlayersVpiped);
            // Zed folded to Amy's river bet, so all 10 of it comes back to her.
            Assert.Equal(10, hand.FindPlayer("Amy").UncalledBet);
            // She won 14.5 and put in 7 (3 preflop, 4 on the flop), giving 7.5. The returned 10
            // counts on neither side.
            Assert.Equal(7.5, hand.FindPlayer("Amy").AmountWonInHand);
            Assert.Equal("AhKs7d2c9h", hand.Board);
            Assert.True(VerifyHandHelper.VerifyOrCatch(hand));

            // Bob folded preflop, so a river call from him breaks the final-state check.
            hand.GetStreetData(Streets.River).Actions.Add(Act("Bob", ActionTypes.Call, 10));
            // VerifyFinalState throws with the offending hand attached, while VerifyOrCatch
            // reports the same failure as false instead of throwing.
            var ex = Assert.Throws<InvalidHandDataException>(() => VerifyHandHelper.VerifyFinalState(hand));
            Assert.Same(hand, ex.Hand);
            Assert.False(VerifyHandHelper.VerifyOrCatch(hand));
        }

        /// <summary>
        /// Heads-up all-in preflop, aces against kings (~82%), the kings' cards shown or not.
        /// </summary>
        [Theory]
        [InlineData("KhKd", 0.78, 0.86)]
        [InlineData(null, 0.8, 0.9)]
        public void AllinEvIsWorkedOutForAShowdownAfterAnAllin(string villainCards, double min, double max)
        {
            var hand = new Hand {Room = Rooms.PokerStars, HhFormatRoom = Rooms.PokerStars, SBAmount = 0.5, BBAmount = 1, GameTypeOption = new GameTypeOption()};
            // Zed is both dealer and small blind, as in heads-up play, and takes the whole pot of
            // 200 at showdown.
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Zed", SeatNmb = 1, IsDealer = true, PostedSmallBlindFirst = true, PostedSmallBlindAmount = 0.5, InitialStacksize = 100, PocketCards = "AhAd".TryParsePocketCards(), PotWonAtSd = 200});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Amy", SeatNmb = 2, PostedBigBlindFirst = true, PostedBigBlindAmount = 1, InitialStacksize = 100, PocketCards = villainCards.TryParsePocketCards()});
            // Amy's 99 on top of her blind of 1 puts her whole 100 stack in against Zed's raise to
            // 100, so both players are all in preflop.
            hand.StreetDatas.Add(Street(Streets.Preflop, null, Act("Zed", ActionTypes.Raise, 100), Act("Amy", ActionTypes.Call, 99)));
            // The flop, turn and river have cards but no actions. The board 2c3c4d8s9s leaves the
            // aces ahead.
            hand.StreetDatas.Add(Street(Streets.Flop, "2c3c4d"));
            hand.StreetDatas.Add(Street(Streets.Turn, "8s"));
            hand.StreetDatas.Add(Street(Streets.River, "9s"));

            PlayerInHand zed = hand.Process(new RegHelper_EveryoneFish()).FindPlayer("Zed");

            Assert.True(hand.HasAllinComparison);
            // With the kings shown, Zed's chance sits near 82%. With Amy's cards unknown, the test
            // accepts 0.8 to 0.9.
            Assert.InRange(zed.WinAllInChance, min, max);
            // AllInEvDiff is the all-in EV minus the 200 Zed actually won, compared to six decimal
            // places.
            Assert.Equal(zed.AllInEvInHand - 200, zed.AllInEvDiff, 6);
        }

        /// <summary>
        /// A three-handed tournament: Zed's all-in is called by Bob (30) and Amy (20) and wins, so
        /// Zed wins the tournament and the deeper of the two who bust takes the better place.
        /// </summary>
        [Fact]
        public void PlayersBustInTheSameHandArePlacedByTheirStartingStacks()
        {
            var hand = new Hand {Room = Rooms.PokerStars, HhFormatRoom = Rooms.PokerStars, TableSize = 3, IsTourney = true, SBAmount = 0.5, BBAmount = 1, GameTypeOption = new GameTypeOption(), TournamentInfo = new TournamentInfo {BuyIn = 10}};
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Zed", SeatNmb = 1, IsDealer = true, InitialStacksize = 100, PotWonAtSd = 80});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Bob", SeatNmb = 2, PostedSmallBlindFirst = true, PostedSmallBlindAmount = 0.5, InitialStacksize = 30});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Amy", SeatNmb = 3, PostedBigBlindFirst = true, PostedBigBlindAmount = 1, InitialStacksize = 20});
            // Bob's 0.5 + 29.5 = 30 and Amy's 1 + 19 = 20 put both of them all in. Zed's 100 is
            // only matched up to 30, so the pot is a main pot of 3 × 20 = 60 plus a side pot of 2
            // × 10 = 20, which is the 80 Zed wins.
            hand.StreetDatas.Add(Street(Streets.Preflop, null, Act("Zed", ActionTypes.Raise, 100), Act("Bob", ActionTypes.Call, 29.5), Act("Amy", ActionTypes.Call, 19)));
            hand.StreetDatas.Add(Street(Streets.Flop, "2c3c4d"));
            hand.StreetDatas.Add(Street(Streets.Turn, "8s"));
            hand.StreetDatas.Add(Street(Streets.River, "9s"));

            hand.Process(new RegHelper_EveryoneFish());

            // Bob started with 30 and Amy with 20, so Bob takes second place and Amy third.
            Assert.Equal(new[] {1, 2, 3}, new[] {"Zed", "Bob", "Amy"}.Select(x => hand.FindPlayer(x).TournamentInfo.Place));
        }

        /// <summary>
        /// The hand of the import folder's second file, as the program writes hands: Zed folds,
        /// Amy completes the small blind, Cid checks in the big blind; on the flop Amy folds to
        /// Cid's bet.
        /// </summary>
        private static Hand ReadHand()
        {
            // The file is read from the test output directory, so Data/Import must be copied there
            // at build time.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Import", "table2.txt");
            return Hand.FromHandHistory(new StringBuilder(File.ReadAllText(path))).Process(new RegHelper_EveryoneFish());
        }

        [Fact]
        public void TheHandPlotCountsThePlayersDealtInBeforeTheFlop()
        {
            // Preflop counts all three players dealt in. The flop counts only Amy and Cid, because
            // Zed folded.
            Assert.Equal(new[] {3, 2}, HandPlotInfo.FromHand(ReadHand()).Streets.Select(x => x.PlayersCount));
        }

        [Fact]
        public void ABigBlindsCheckIsNoVpip()
        {
            Hand hand = ReadHand();

            // Amy completing the small blind counts as VPIP, Cid's check in the big blind does
            // not, and Zed folded.
            Assert.Equal(new[] {false, true, false}, new[] {"Zed", "Amy", "Cid"}.Select(x => hand.FindPlayer(x).DidVpip));
        }

        [Fact]
        public void HandHistoryOfAnotherFormatIsRefused()
        {
            // A PokerStars header line is refused with HandParsingException rather than read.
            Assert.Throws<HandParsingException>(() => Hand.FromHandHistory(new StringBuilder("PokerStars Hand #1: Hold'em No Limit ($0.01/$0.02)")));
        }

        /// <summary>
        /// The licence server refused both trial and licence: only free stakes are covered (no-limit
        /// big blind up to 0.25, limit up to 1, tournament buy-in up to 9).
        /// </summary>
        [Theory]
        [InlineData(false, false, 0.25, true)]
        [InlineData(false, false, 0.5, false)]
        [InlineData(false, true, 1, true)]
        [InlineData(true, false, 10, false)]
        public void LicenceInForceCoversOnlyFreeStakes(bool isTourney, bool isLimit, double stake, bool expected)
        {
            // The one stake is put into both BBAmount and BuyIn, so a single data row works for
            // cash and tournament cases alike. IsTourney and IsLimit pick which limit applies.
            var hand = new Hand {IsTourney = isTourney, IsLimit = isLimit, BBAmount = stake, TournamentInfo = new TournamentInfo {BuyIn = stake}};

            // Both answers are built from null, which gives the refused trial and licence
            // described above.
            Assert.Equal(expected, LicenseProvider.Hits(hand, new TrialInfoAnswer().TrialInfo(null), new LicenseInfoAnswer().SubscriptionInfo(null)));
        }
    }
}
