/*
 * Tests the live path from table data to a stored hand history. LiveHand builds a hand as JalriVo
 * live actions for LiveActionsToHandConverter. WholeHand and the State overloads build PokerMaster
 * table states, which PokerMasterGameFlowManager follows one at a time and
 * PMHandLiveActionConverter turns into live actions. Packet wraps a state as captured bytes, so
 * LiveModule's private handler can put segments back together and save the hand through its
 * LiveHhSaver. Hand-history text is parsed back with Hand.FromHandHistory, then positions,
 * actions, pot and winnings are compared.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CalsaLia.PokerMasterCore.Packets;
using JalriVo;
using JalriVo.LiveActions;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.PokerMaster;

namespace CalsaLia.Tests
{
    public class LiveTests
    {
        /// <summary>
        /// Amount and raise difference stay null unless given, which is how folds and checks are
        /// written.
        /// </summary>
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
            // Seat 1 takes the whole pot of 61, and both showdown hands' pocket cards are
            // recorded.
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

            // Positions come from the seat flags: the dealer is BTN, the small-blind poster SB,
            // the big-blind poster BB.
            Assert.Equal(new[] {Positions.BTN, Positions.SB, Positions.BB}, new[] {"Ann", "Ben", "Cid"}.Select(x => hand.FindPlayer(x).Position).ToArray());
            // Pot 61: preflop 6 + 1 + 6 = 13, then on the flop Ann's 10 + 14 and Cid's 24, which
            // makes 48.
            Assert.Equal(61, hand.FinalPotSize);
            // Ann put in 30 and took 61, netting 31. Cid lost his whole stack of 30.
            Assert.Equal(31, hand.FindPlayer("Ann").AmountWonInHand);
            Assert.Equal(-30, hand.FindPlayer("Cid").AmountWonInHand);
            // 100 − 30 + 61 = 131 for Ann, 100 − 1 = 99 for Ben, and 0 for Cid.
            Assert.Equal(new[] {131.0, 99, 0}, new[] {"Ann", "Ben", "Cid"}.Select(x => hand.FindPlayer(x).StacksizeOnHandsEnd).ToArray());
            Assert.Equal("AhKd2c7s3h", hand.Board);
            var flop = hand.GetStreetData(Streets.Flop).Actions;
            // Each action counts only what it adds. Cid had nothing in on the flop, so his raise
            // to 24 adds 24; Ann's call adds 14 on top of her 10.
            Assert.Equal(new[] {0.0, 10, 24, 14}, flop.Select(x => x.AmountInvestedByAction).ToArray());
            // Ann posted no blind, so her raise to 6 invests all 6.
            Assert.Equal(6, hand.GetStreetData(Streets.Preflop).Actions[0].AmountInvestedByAction);
        }

        [Fact]
        public void ProcessedHandIsWrittenAsHandHistoryTextThatReadsBackAndIsSavedInTheSaversFolder()
        {
            Hand hand = new LiveActionsToHandConverter().Convert(LiveHand());

            string text = new WPNHandToHhConverter().Convert(hand);

            // The hand is parsed from the text and processed again, so it can be compared field by
            // field with the converted hand.
            Hand read = Hand.FromHandHistory(new StringBuilder(text)).Process(new RegHelper_EveryoneFish());
            // Missing pocket cards print as empty through the null-conditional, so Ben's entry
            // still compares.
            Func<Hand, string> players = h => string.Join(",", h.Players.OrderBy(x => x.SeatNmb).Select(x => $"{x.Nickname}:{x.SeatNmb}:{x.InitialStacksize}:{x.PocketCards?.AbbreviationAhJs}"));
            Func<Hand, string> actions = h => string.Join(",", h.GetAllActions().Select(x => $"{x.Street} {x.Nickname} {x.Type} {x.Amount}"));
            Assert.Equal(players(hand), players(read));
            Assert.Equal(actions(hand), actions(read));
            Assert.Equal(hand.Board, read.Board);
            Assert.Equal(31, read.FindPlayer("Ann").AmountWonInHand);

            // A new GUID folder, so any file found there is this test's.
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            new LiveHhSaver {Directory = directory}.SaveLiveHh(text, hand.DatePlayed, hand.TableName, "PokerMaster");
            // The saver puts the file under the room name passed, then year, month and day folders
            // from the hand's date, and names it after the table.
            Assert.Equal(text, File.ReadAllText($@"{directory}\PokerMaster\2026\12\14\T1.txt"));
        }

        /// <summary>
        /// Game number 100 on the default table.
        /// </summary>
        private static SCGameRoomStateChange State(HandStates handState, Street street, string board, params (UserGameStates state, long bet, long stack)[] seats) => State(100, handState, street, board, seats);

        /// <summary>
        /// Table 5 seats three, with blinds 1/2.
        /// </summary>
        private static SCGameRoomStateChange State(long gameNumber, HandStates handState, Street street, string board, params (UserGameStates state, long bet, long stack)[] seats) =>
            State(new TableInfo {TableId = 5, TableSize = 3, SmallBlind = 1, BigBlind = 2}, gameNumber, handState, street, board, seats);

        /// <summary>
        /// Seats in seat order, named A, B, C, D; A is the button and the user the states are sent
        /// to, B the small blind, C the big blind.
        /// </summary>
        private static SCGameRoomStateChange State(TableInfo table, long gameNumber, HandStates handState, Street street, string board, params (UserGameStates state, long bet, long stack)[] seats)
        {
            // Indexes 0 and 3 get role 0, meaning no blind. The array has four entries, so at most
            // four seats can be passed.
            var roles = new[] {(UserGameRoles) 0, UserGameRoles.ER_SB, UserGameRoles.ER_BB, (UserGameRoles) 0};
            return new SCGameRoomStateChange
            {
                Uuid = 10,
                HandStateInfo = new HandStateInfo
                {
                    HandState = handState, FullGameNumber = gameNumber, Street = street, Board = board,
                    TableInfo = table,
                    PlayerHandStateInfos = seats.Select((x, i) => new PMPlayerHandStateInfo
                    {
                        UserInfo = new UserInfo {Uuid = 10 + i, SShowID = "ABCD".Substring(i, 1)},
                        IsDealer = i == 0, EGameRoles = roles[i], GameState = x.state, BetAmount = x.bet, LRemainStacks = x.stack
                    }).ToList()
                }
            };
        }

        /// <summary>
        /// Blinds 5/10, stacks 1000: D opens to 30, A (button) calls, B (SB) folds, C (BB) calls; on
        /// the flop C checks, D bets 60, A calls, C folds; on the turn D bets 150 and A calls; the
        /// river is checked through and A's aces beat D's kings for the pot of 515. Then come the
        /// end-of-hand state and the next hand's start.
        /// </summary>
        private static SCGameRoomStateChange[] WholeHand()
        {
            // Each seat tuple is (game state, bet on this street, remaining stack). Here invalid
            // marks a seat that has not acted yet on the street.
            const UserGameStates none = UserGameStates.invalid, bet = UserGameStates.Bet, call = UserGameStates.Call, check = UserGameStates.Check, fold = UserGameStates.Fold;
            var table = new TableInfo {TableId = 5, TableSize = 4, SmallBlind = 5, BigBlind = 10};
            // Every state of this hand carries game number 200 on the four-seat 5/10 table.
            SCGameRoomStateChange state(HandStates h, Street street, string board, params (UserGameStates, long, long)[] seats) => State(table, 200, h, street, board, seats);
            const string flop = "2c7d9h", turn = flop + "Js", river = turn + "3s";
            var states = new[]
            {
                state(HandStates.GameStart, Street.Preflop, null, (none, 0, 1000), (none, 5, 995), (none, 10, 990), (none, 0, 1000)),
                state(HandStates.Bet, Street.Preflop, null, (none, 0, 1000), (none, 5, 995), (none, 10, 990), (bet, 30, 970)),
                state(HandStates.Bet, Street.Preflop, null, (call, 30, 970), (none, 5, 995), (none, 10, 990), (bet, 30, 970)),
                state(HandStates.Bet, Street.Preflop, null, (call, 30, 970), (fold, 5, 995), (none, 10, 990), (bet, 30, 970)),
                state(HandStates.Bet, Street.Preflop, null, (call, 30, 970), (fold, 5, 995), (call, 30, 970), (bet, 30, 970)),
                state(HandStates.Bet, Street.Flop, flop, (none, 0, 970), (fold, 0, 995), (none, 0, 970), (none, 0, 970)),
                state(HandStates.Bet, Street.Flop, flop, (none, 0, 970), (fold, 0, 995), (check, 0, 970), (none, 0, 970)),
                state(HandStates.Bet, Street.Flop, flop, (none, 0, 970), (fold, 0, 995), (check, 0, 970), (bet, 60, 910)),
                state(HandStates.Bet, Street.Flop, flop, (call, 60, 910), (fold, 0, 995), (check, 0, 970), (bet, 60, 910)),
                state(HandStates.Bet, Street.Flop, flop, (call, 60, 910), (fold, 0, 995), (fold, 0, 970), (bet, 60, 910)),
                state(HandStates.Bet, Street.Turn, turn, (none, 0, 910), (fold, 0, 995), (fold, 0, 970), (none, 0, 910)),
                state(HandStates.Bet, Street.Turn, turn, (none, 0, 910), (fold, 0, 995), (fold, 0, 970), (bet, 150, 760)),
                state(HandStates.Bet, Street.Turn, turn, (call, 150, 760), (fold, 0, 995), (fold, 0, 970), (bet, 150, 760)),
                state(HandStates.Bet, Street.River, river, (none, 0, 760), (fold, 0, 995), (fold, 0, 970), (none, 0, 760)),
                state(HandStates.Bet, Street.River, river, (none, 0, 760), (fold, 0, 995), (fold, 0, 970), (check, 0, 760)),
                state(HandStates.Bet, Street.River, river, (check, 0, 760), (fold, 0, 995), (fold, 0, 970), (check, 0, 760)),
                state(HandStates.PlayerWin, Street.River, river, (check, 0, 1275), (fold, 0, 995), (fold, 0, 970), (check, 0, 760)),
                state(HandStates.EndOfHand, Street.River, river, (check, 0, 1275), (fold, 0, 995), (fold, 0, 970), (check, 0, 760)),
                State(table, 201, HandStates.GameStart, Street.Preflop, null, (none, 0, 1275), (none, 5, 990), (none, 10, 960), (none, 0, 760))
            };
            // Index 16 is the PlayerWin state. Its result gives A the single pot of 515, which is
            // 95 preflop + 120 flop + 300 turn.
            states[16].HandStateInfo.StGameResultInfo = new GameResultInfo
            {
                StGamePotResultInfo = new[] {new GamePotResultInfo {StUserWiner = new[] {new UserInfo {SShowID = "A"}}, LUserPots = new long[] {515}}}
            };
            // The PlayerWin and EndOfHand states both show the hole cards of A and D, the two
            // players left at showdown.
            foreach (var end in states.Skip(16).Take(2))
            {
                end.HandStateInfo.PlayerHandStateInfos[0].PoketCards = "AhAd";
                end.HandStateInfo.PlayerHandStateInfos[3].PoketCards = "KcKd";
            }
            return states;
        }

        private static string Actions(Hand hand) => string.Join(", ", hand.GetAllActions().Select(x => $"{x.Street} {x.Nickname} {x.Type} {x.Amount}"));

        private const string WholeHandActions = "Preflop D Raise 30, Preflop A Call 30, Preflop B Fold 0, Preflop C Call 20, Flop C Check 0, Flop D Bet 60, Flop A Call 60, Flop C Fold 0, "
            + "Turn D Bet 150, Turn A Call 150, River D Check 0, River A Check 0";

        /// <summary>
        /// ZenreVex follows the hand through the frames of each state; 002's converter reads the
        /// same states as live actions. Both read a state's call and bet alike and give the hand
        /// played, once.
        /// </summary>
        [Fact]
        public void TheTableStatesOfAHandGiveTheSameHandThroughEitherConverter()
        {
            var states = WholeHand();
            var flowManager = new PokerMasterGameFlowManager();
            // ToList takes each state's results in order before the next state is sent. Single
            // then checks that exactly one completed hand comes out of all 19 states, the next
            // game's start included.
            var completed = states.SelectMany(x => flowManager.HandleSCState(x).ToList()).Where(x => x.IsHandCompleted).Select(x => x.Hand).ToList();
            // Only the 18 states of game 200 go in. The first live action returned is the hand's
            // start and the rest are its actions.
            var live = CalsaLia.PokerMasterCore.PMHandLiveActionConverter.Convert(states.Take(18).ToList(), null);
            Hand converted = new LiveActionsToHandConverter().Convert(new LiveHandActions {StartHandLive = (StartHandLive) live[0], Actions = live.Skip(1).ToList()});

            foreach (Hand hand in new[] {completed.Single(), converted})
            {
                Assert.Equal(WholeHandActions, Actions(hand));
                Assert.Equal(515, hand.FinalPotSize);
                // A put in 30 + 60 + 150 = 240 and took 515, netting 275.
                Assert.Equal(275, hand.FindPlayer("A").AmountWonInHand);
            }
        }

        /// <summary>
        /// A state behind the 5-byte header (marker FE 00 00, big-endian length) as a packet's body.
        /// </summary>
        private static byte[] Packet(SCGameRoomStateChange state)
        {
            var body = new MemoryStream();
            // Serialized with protobuf-net, the state becomes the SCPacket's Body, and that packet
            // is serialized again as the payload.
            ProtoBuf.Serializer.Serialize(body, state);
            var payload = new MemoryStream();
            ProtoBuf.Serializer.Serialize(payload, new SCPacket {Body = body.ToArray()});
            // The length includes the five header bytes, and only its low 16 bits are written. A
            // 300-byte payload gives 305, sent as 0x01 and 0x31.
            int length = (int) payload.Length + 5;
            return new byte[] {0xfe, 0, 0, (byte) (length >> 8), (byte) length}.Concat(payload.ToArray()).ToArray();
        }

        /// <summary>
        /// The hand's packets reach LiveModule's handler as the capture hands them on: the fourth is
        /// split across two segments, the last check and the result share one.
        /// </summary>
        [Fact]
        public void ALiveHandCapturedAsSegmentsIsSavedOnceAsTheHandPlayed()
        {
            var packets = WholeHand().Select(Packet).ToList();
            // Packets 0–2 go whole, packet 3 as its first 10 bytes and then the rest, packets 4–14
            // whole, packets 15 and 16 joined, then 17 and 18. All 19 packets arrive once, in
            // order.
            var segments = packets.Take(3).Concat(new[] {packets[3].Take(10).ToArray(), packets[3].Skip(10).ToArray()}).Concat(packets.Skip(4).Take(11))
                .Concat(new[] {packets[15].Concat(packets[16]).ToArray(), packets[17], packets[18]});
            var module = new LiveModule();
            var tables = new TablesPsdCache();
            // Registered before any packet arrives, so the finished hand's stats land in this
            // cache.
            Workflow.RegisterInstance(tables);
            // Saved in a folder of this test's own: other tests move the working folder.
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            ((LiveHhSaver) typeof(LiveModule).GetField("_hhSaver", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(module)).Directory = directory;
            // Binds the private instance method OnPacketReceived of this module by name, with the
            // event handler's signature.
            var handler = (EventHandler<PacketReceivedEventArgs>) Delegate.CreateDelegate(typeof(EventHandler<PacketReceivedEventArgs>), module, "OnPacketReceived");

            // Each segment arrives as one packet event, with loopback endpoints and the current
            // time.
            foreach (var segment in segments)
                handler(null, new PacketReceivedEventArgs
                {
                    Source = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 4000), Destination = new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 52000),
                    Bytes = segment, CreatedTimeStamp = DateTime.Now
                });

            // Single: exactly one text file was written anywhere under the folder.
            string text = File.ReadAllText(Directory.GetFiles(directory, "*.txt", SearchOption.AllDirectories).Single());
            Directory.Delete(directory, true);
            // Splitting on the start marker leaves one piece, so the file holds one hand even
            // though the end-of-hand state and the next game's start also arrived.
            Assert.Single(text.Split(new[] {"Game started at: "}, StringSplitOptions.RemoveEmptyEntries));
            Hand hand = Hand.FromHandHistory(new StringBuilder(text)).Process(new RegHelper_EveryoneFish());
            Assert.True(ZenreVex.ParseAndProcess.Helpers.VerifyHandHelper.VerifyOrCatch(hand));
            // These match the values checked for both converters above.
            Assert.Equal(WholeHandActions, Actions(hand));
            Assert.Equal(515, hand.FinalPotSize);
            Assert.Equal(275, hand.FindPlayer("A").AmountWonInHand);
            // The finished hand counts into the statistics of its table's players (table-stats mode).
            Assert.Equal(1, tables.FindPsd(new TablePsdCacheId(), "A").GameTypeDatas.Values.Sum(x => x.HandsCount));
        }

        /// <summary>
        /// Blinds 1/2, stacks 100: A (button, hero) folds, B (SB) completes, C (BB) checks; on the
        /// flop B checks, C bets 2 and B folds; C wins the pot of 6, 2 of it his own bet back.
        /// </summary>
        [Fact]
        public void PokerMasterTableStatesBecomeTheHand()
        {
            const UserGameStates none = UserGameStates.invalid, bet = UserGameStates.Bet, call = UserGameStates.Call, check = UserGameStates.Check, fold = UserGameStates.Fold;
            // Built first so the result info can be attached; it goes last in the list.
            var result = State(HandStates.PlayerWin, Street.Flop, "AhKd2c", (fold, 0, 100), (fold, 0, 98), (bet, 2, 102));
            result.HandStateInfo.StGameResultInfo = new GameResultInfo
            {
                StGamePotResultInfo = new[] {new GamePotResultInfo {StUserWiner = new[] {new UserInfo {SShowID = "C"}}, LUserPots = new long[] {6}}}
            };
            var states = new[]
            {
                State(HandStates.GameStart, Street.Preflop, null, (none, 0, 100), (none, 1, 99), (none, 2, 98)),
                State(HandStates.Bet, Street.Preflop, null, (fold, 0, 100), (none, 1, 99), (none, 2, 98)),
                State(HandStates.Bet, Street.Preflop, null, (fold, 0, 100), (call, 2, 98), (none, 2, 98)),
                State(HandStates.Bet, Street.Preflop, null, (fold, 0, 100), (call, 2, 98), (check, 2, 98)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (fold, 0, 100), (none, 0, 98), (none, 0, 98)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (fold, 0, 100), (check, 0, 98), (none, 0, 98)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (fold, 0, 100), (check, 0, 98), (bet, 2, 96)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (fold, 0, 100), (fold, 0, 98), (bet, 2, 96)),
                result
            };

            var flowManager = new PokerMasterGameFlowManager();
            // Only the last result is checked: the one the PlayerWin state produced.
            var last = states.SelectMany(x => flowManager.HandleSCState(x)).Last();

            Assert.True(last.IsHandCompleted);
            Hand hand = last.Hand;
            // A is the hero because its Uuid 10 matches the state's.
            Assert.Equal("A", hand.Heroname);
            Assert.Equal(new[] {Positions.BTN, Positions.SB, Positions.BB}, new[] {"A", "B", "C"}.Select(x => hand.FindPlayer(x).Position).ToArray());
            // B completing from the small blind of 1 to 2 is recorded as Call 1.
            Assert.Equal(new[] {"A Fold 0", "B Call 1", "C Check 0", "B Check 0", "C Bet 2", "B Fold 0"},
                hand.GetAllActions().Select(x => $"{x.Nickname} {x.Type} {x.Amount}").ToArray());
            Assert.Equal("AhKd2c", hand.Board);
            // Pot 6 is 2 from each player. C put in 4 and took 6, netting 2, while B lost his 2.
            Assert.Equal(2, hand.FindPlayer("C").AmountWonInHand);
            Assert.Equal(-2, hand.FindPlayer("B").AmountWonInHand);
        }

        [Fact]
        public void LiveModuleStartsAsTheLoaderStartsIt()
        {
            // Wait rethrows any exception from Initialize inside an AggregateException, so the
            // test fails if start-up throws.
            Task.Run(() => { new LiveModule().Initialize(); }).Wait();
        }

        [Fact]
        public void ANewGameAtTheTableClosesTheHandBefore()
        {
            const UserGameStates none = UserGameStates.invalid, fold = UserGameStates.Fold;
            var flowManager = new PokerMasterGameFlowManager();
            // Game 100 starts and A folds, leaving the hand open.
            flowManager.HandleSCState(State(HandStates.GameStart, Street.Preflop, null, (none, 0, 100), (none, 1, 99), (none, 2, 98))).ToList();
            flowManager.HandleSCState(State(HandStates.Bet, Street.Preflop, null, (fold, 0, 100), (none, 1, 99), (none, 2, 98))).ToList();

            // Game 101's start arrives with no end state for game 100; B now has 2 in and C has 1.
            var results = flowManager.HandleSCState(State(101, HandStates.GameStart, Street.Preflop, null, (none, 0, 100), (none, 2, 98), (none, 1, 99))).ToList();

            // One call returns two results: game 100 closed, then game 101 opened.
            Assert.Equal(new[] {100L, 101}, results.Select(x => x.Hand.GameNumber).ToArray());
            Assert.True(results[0].IsHandCompleted);
            Assert.False(results[1].IsHandCompleted);
            // The closed hand holds only A's fold.
            Assert.Equal("A Fold 0", string.Join(",", results[0].Hand.GetAllActions().Select(x => $"{x.Nickname} {x.Type} {x.Amount}")));
        }
    }
}
