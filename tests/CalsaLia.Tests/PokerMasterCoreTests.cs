/*
 * Tests how packets are reassembled from captured segments and how a hand's successive table
 * states are turned into live hand events. Each segment is wrapped with fixed endpoints and the
 * current time. Both concat services must buffer a partial frame, emit the packet once the rest
 * arrives, and return null for a segment that isn't such a frame. The state helper builds a
 * three-seat table whose seats differ only in game state and bet. The converter's output is
 * flattened to strings so the whole sequence is compared in one assertion.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using Xunit;

namespace CalsaLia.Tests
{
    public class PokerMasterCoreTests
    {
        /// <summary>
        /// Logger that discards everything, so the services can be built without output.
        /// </summary>
        class NoLog : ILoggerPM
        {
            public void LogWarning(string message) { }
            public void LogMessage(string message) { }
        }

        /// <summary>
        /// Every test segment shares these endpoints and differs only in its bytes.
        /// </summary>
        static PacketReceivedEventArgs Segment(byte[] bytes) => new PacketReceivedEventArgs {
            Source = new IPEndPoint(IPAddress.Parse("10.0.0.2"), 4000),
            Destination = new IPEndPoint(IPAddress.Parse("10.0.0.9"), 52000),
            Bytes = bytes,
            CreatedTimeStamp = DateTime.Now
        };

        [Fact]
        public void ConcatServicesJoinAPacketFromTwoSegmentsAndSkipForeignOnes()
        {
            // A 40-byte body holding 0..39, so a wrong slice or order fails the comparison.
            var body = Enumerable.Range(0, 40).Select(i => (byte) i).ToArray();
            var payload = new MemoryStream();
            ProtoBuf.Serializer.Serialize(payload, new SCPacket { Body = body });
            // Five header bytes precede the serialized packet; the last of them holds the total
            // length including the header, which fits in one byte only while the payload stays
            // under 251 bytes.
            var frame = new byte[] { 0xfe, 0, 0, 0, (byte) (payload.Length + 5) }.Concat(payload.ToArray()).ToArray();

            foreach (var service in new IPokerMasterConcatService[] { new PokerMasterPacketConcatService(new NoLog()), new PokerMasterSingleConcatService(new NoLog()) }) {
                // The first 20 bytes are fewer than the announced length, so nothing is returned
                // yet and the bytes are kept.
                Assert.Null(service.TryParse(Segment(frame.Take(20).ToArray())));
                // The remaining bytes complete the frame, and the buffered part is joined in front
                // of them.
                Assert.Equal(body, service.TryParse(Segment(frame.Skip(20).ToArray())).Body);
                // Checked after a complete packet, so no buffered bytes are left over to mix with
                // it.
                Assert.Null(service.TryParse(Segment(new byte[] { 0x17, 3, 3, 0, 8, 1, 2, 3 })));
            }
        }

        [Fact]
        public void PacketLengthIsReadBigEndianUnsigned()
        {
            // Bytes 3 and 4 form the length, high byte first: 0x80 * 256 + 0x01 = 32769; read as a
            // signed 16-bit value, the same bytes would be negative.
            Assert.Equal(32769, PokerMasterPacketConcatService.ReadPacketLength(new byte[] { 0xfe, 0, 0, 0x80, 0x01 }));
        }

        /// <summary>
        /// Seat i has user id 10+i and show id "A", "B" or "C"; seat 0 is the dealer with no blind
        /// role, seats 1 and 2 post the blinds of 1 and 2, and each stack is 100 minus the seat's
        /// bet.
        /// </summary>
        static SCGameRoomStateChange State(HandStates handState, Street street, string board, params (UserGameStates state, long bet)[] seats)
        {
            var roles = new[] { (UserGameRoles) 0, UserGameRoles.ER_SB, UserGameRoles.ER_BB };
            return new SCGameRoomStateChange {
                Uuid = 7,
                HandStateInfo = new HandStateInfo {
                    HandState = handState, FullGameNumber = 100, Street = street, Board = board,
                    TableInfo = new TableInfo { TableId = 5, TableSize = 3, SmallBlind = 1, BigBlind = 2 },
                    PlayerHandStateInfos = seats.Select((x, i) => new PMPlayerHandStateInfo {
                        UserInfo = new UserInfo { Uuid = 10 + i, SShowID = "ABC".Substring(i, 1) },
                        IsDealer = i == 0, EGameRoles = roles[i], GameState = x.state, BetAmount = x.bet, LRemainStacks = 100 - x.bet
                    }).ToList()
                }
            };
        }

        [Fact]
        public void TableStatesOfAHandBecomeItsStartActionsDealsAndSummary()
        {
            // invalid marks a seat that has not acted yet in that state.
            const UserGameStates none = UserGameStates.invalid, bet = UserGameStates.Bet, call = UserGameStates.Call, check = UserGameStates.Check, fold = UserGameStates.Fold;
            var result = State(HandStates.ROOM_GAME_STATE_Result, Street.Flop, "AhKd2c", (bet, 4), (fold, 0), (fold, 0));
            result.HandStateInfo.StGameResultInfo = new GameResultInfo {
                StGamePotResultInfo = new[] { new GamePotResultInfo { StUserWiner = new[] { new UserInfo { SShowID = "A" } }, LUserPots = new long[] { 17 } } }
            };
            // Within a street each state after the first changes one seat, so each step yields at
            // most one action; the move to the flop also resets every bet to 0.
            var states = new[] {
                State(HandStates.ROOM_GAME_STATE_GameStart, Street.Preflop, null, (none, 0), (none, 1), (none, 2)),
                State(HandStates.Bet, Street.Preflop, null, (bet, 6), (none, 1), (none, 2)),
                State(HandStates.Bet, Street.Preflop, null, (bet, 6), (fold, 1), (none, 2)),
                State(HandStates.Bet, Street.Preflop, null, (bet, 6), (fold, 1), (call, 6)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (none, 0), (fold, 0), (none, 0)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (none, 0), (fold, 0), (check, 0)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (bet, 4), (fold, 0), (check, 0)),
                State(HandStates.Bet, Street.Flop, "AhKd2c", (bet, 4), (fold, 0), (fold, 0)),
                result,
                State(HandStates.ROOM_GAME_STATE_SHOWCARD, Street.Flop, "AhKd2c", (bet, 4), (fold, 0), (fold, 0))
            };

            var actions = PMHandLiveActionConverter.Convert(states.ToList(), null).Select(a => {
                switch (a) {
                    case StartHandLive s: return $"start, button {s.GetDealerSeatNmb()}";
                    // TrimEnd drops the spaces left when an amount field prints empty, as for a
                    // fold, a check or a call's difference.
                    case ActionLive x: return $"{x.SeatNmb} {x.Type} {x.Amount} {x.RaiseAmountDifference}".TrimEnd();
                    case DealLive d: return $"{d.Street} {d.Board}";
                    // Seat 1 has show id "A", the winner named in the result state, so it takes
                    // the 17 of the pot.
                    case SummaryLive s: return $"1 won {s.FindPlayerInfo(1).PotWon}";
                    default: return a.GetType().Name;
                }
            });

            // Seat numbers are one-based, so the dealer at index 0 is seat 1. The raise to 6 over
            // the big blind of 2 gives a difference of 4, and the big blind's call adds 4 to its
            // 2. The final SHOWCARD state becomes HandEndLive.
            Assert.Equal(new[] {
                "start, button 1", "1 Raise 6 4", "2 Fold", "3 Call 4", "Flop AhKd2c", "3 Check", "1 Bet 4", "3 Fold", "1 won 17", "HandEndLive"
            }, actions);
        }
    }
}
