using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalsaLia.PokerMasterCore.Packets;
using JalriVo;
using JalriVo.LiveActions;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.PokerMaster;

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

        [Fact]
        public void ProcessedHandIsWrittenAsHandHistoryTextThatReadsBackAndIsSavedInTheSaversFolder()
        {
            Hand hand = new LiveActionsToHandConverter().Convert(LiveHand());

            string text = new WPNHandToHhConverter().Convert(hand);

            Hand read = Hand.FromHandHistory(new StringBuilder(text)).Process(new RegHelper_EveryoneFish());
            Func<Hand, string> players = h => string.Join(",", h.Players.OrderBy(x => x.SeatNmb).Select(x => $"{x.Nickname}:{x.SeatNmb}:{x.InitialStacksize}:{x.PocketCards?.AbbreviationAhJs}"));
            Func<Hand, string> actions = h => string.Join(",", h.GetAllActions().Select(x => $"{x.Street} {x.Nickname} {x.Type} {x.Amount}"));
            Assert.Equal(players(hand), players(read));
            Assert.Equal(actions(hand), actions(read));
            Assert.Equal(hand.Board, read.Board);
            Assert.Equal(31, read.FindPlayer("Ann").AmountWonInHand);

            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            new LiveHhSaver {Directory = directory}.SaveLiveHh(text, hand.DatePlayed, hand.TableName, "PokerMaster");
            Assert.Equal(text, File.ReadAllText($@"{directory}\PokerMaster\2026\12\14\T1.txt"));
        }

        private static SCGameRoomStateChange State(HandStates handState, Street street, string board, params (UserGameStates state, long bet, long stack)[] seats) => State(100, handState, street, board, seats);

        private static SCGameRoomStateChange State(long gameNumber, HandStates handState, Street street, string board, params (UserGameStates state, long bet, long stack)[] seats)
        {
            var roles = new[] {(UserGameRoles) 0, UserGameRoles.ER_SB, UserGameRoles.ER_BB};
            return new SCGameRoomStateChange
            {
                Uuid = 10,
                HandStateInfo = new HandStateInfo
                {
                    HandState = handState, FullGameNumber = gameNumber, Street = street, Board = board,
                    TableInfo = new TableInfo {TableId = 5, TableSize = 3, SmallBlind = 1, BigBlind = 2},
                    PlayerHandStateInfos = seats.Select((x, i) => new PMPlayerHandStateInfo
                    {
                        UserInfo = new UserInfo {Uuid = 10 + i, SShowID = "ABC".Substring(i, 1)},
                        IsDealer = i == 0, EGameRoles = roles[i], GameState = x.state, BetAmount = x.bet, LRemainStacks = x.stack
                    }).ToList()
                }
            };
        }

        /// <summary>
        /// Blinds 1/2, stacks 100: A (button, hero) folds, B (SB) completes, C (BB) checks; on the
        /// flop B checks, C bets 2 and B folds; C wins the pot of 6, 2 of it his own bet back.
        /// </summary>
        [Fact]
        public void PokerMasterTableStatesBecomeTheHand()
        {
            const UserGameStates none = UserGameStates.invalid, bet = UserGameStates.Bet, check = UserGameStates.Check, fold = UserGameStates.Fold;
            // A state the frame converter reads no action from: the action is told by the bets.
            const UserGameStates chipsIn = (UserGameStates) 8;
            var result = State(HandStates.PlayerWin, Street.Flop, "AhKd2c", (fold, 0, 100), (fold, 0, 98), (bet, 2, 102));
            result.HandStateInfo.StGameResultInfo = new GameResultInfo
            {
                StGamePotResultInfo = new[] {new GamePotResultInfo {StUserWiner = new[] {new UserInfo {SShowID = "C"}}, LUserPots = new long[] {6}}}
            };
            var states = new[]
            {
                State(HandStates.GameStart, Street.Preflop, null, (none, 0, 100), (none, 1, 99), (none, 2, 98)),
                State(HandStates.Bet, Street.Preflop, null, (fold, 0, 100), (none, 1, 99), (none, 2, 98)),
                State(HandStates.Bet, Street.Preflop, null, (fold, 0, 100), (chipsIn, 2, 98), (none, 2, 98)),
                State(HandStates.Bet, Street.Preflop, null, (fold, 0, 100), (chipsIn, 2, 98), (check, 2, 98)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (fold, 0, 100), (none, 0, 98), (none, 0, 98)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (fold, 0, 100), (check, 0, 98), (none, 0, 98)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (fold, 0, 100), (check, 0, 98), (bet, 2, 96)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (fold, 0, 100), (fold, 0, 98), (bet, 2, 96)),
                result
            };

            var flowManager = new PokerMasterGameFlowManager();
            var last = states.SelectMany(x => flowManager.HandleSCState(x)).Last();

            Assert.True(last.IsHandCompleted);
            Hand hand = last.Hand;
            Assert.Equal("A", hand.Heroname);
            Assert.Equal(new[] {Positions.BTN, Positions.SB, Positions.BB}, new[] {"A", "B", "C"}.Select(x => hand.FindPlayer(x).Position).ToArray());
            Assert.Equal(new[] {"A Fold 0", "B Call 1", "C Check 0", "B Check 0", "C Bet 2", "B Fold 0"},
                hand.GetAllActions().Select(x => $"{x.Nickname} {x.Type} {x.Amount}").ToArray());
            Assert.Equal("AhKd2c", hand.Board);
            Assert.Equal(2, hand.FindPlayer("C").AmountWonInHand);
            Assert.Equal(-2, hand.FindPlayer("B").AmountWonInHand);
        }

        [Fact]
        public void LiveModuleStartsAsTheLoaderStartsIt()
        {
            Task.Run(() => { new LiveModule().Initialize(); }).Wait();
        }

        [Fact]
        public void ANewGameAtTheTableClosesTheHandBefore()
        {
            const UserGameStates none = UserGameStates.invalid, fold = UserGameStates.Fold;
            var flowManager = new PokerMasterGameFlowManager();
            flowManager.HandleSCState(State(HandStates.GameStart, Street.Preflop, null, (none, 0, 100), (none, 1, 99), (none, 2, 98))).ToList();
            flowManager.HandleSCState(State(HandStates.Bet, Street.Preflop, null, (fold, 0, 100), (none, 1, 99), (none, 2, 98))).ToList();

            var results = flowManager.HandleSCState(State(101, HandStates.GameStart, Street.Preflop, null, (none, 0, 100), (none, 2, 98), (none, 1, 99))).ToList();

            Assert.Equal(new[] {100L, 101}, results.Select(x => x.Hand.GameNumber).ToArray());
            Assert.True(results[0].IsHandCompleted);
            Assert.False(results[1].IsHandCompleted);
            Assert.Equal("A Fold 0", string.Join(",", results[0].Hand.GetAllActions().Select(x => $"{x.Nickname} {x.Type} {x.Amount}")));
        }
    }
}
