/*
 * Feeds side-software messages through DynamicMessagesReceiver into sequences, then builds a Hand
 * from them with HandFromMessageManager and processes it. It also checks caption-format parsing,
 * table-title reading per room, matching window titles to table names, and saved HUD panel
 * offsets. It finishes with the PokerMaster licence answer. Held-back early actions and
 * ConfigHudDeltas.I are state that outlives a single receiver or test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using ClientServerCommon;
using Common;
using Xunit;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class HudTests
    {
        /// <summary>
        /// These are the ASCII unit, record and group separators. The messages use them to divide
        /// fields, player records and the parts of a player record.
        /// </summary>
        private const char F = (char)31, P = (char)30, S = (char)29;

        /// <summary>
        /// Dan's record has only a seat and a nickname, and he comes out sitting out. Going by the
        /// asserts, the position codes 2, 1 and 0 read as button, small blind and big blind.
        /// </summary>
        private static string StartHand(long game, int hwnd) =>
            $"StartHand{F}{game}{F}{hwnd}{F}0.5{F}1{F}0{F}6{F}" +
            string.Join(P.ToString(), $"0{S}Ann{S}100{S}2{S}1", $"1{S}Bob{S}80.5{S}1{S}1", $"2{S}Cid{S}120{S}0{S}1", $"3{S}Dan");

        /// <summary>
        /// Going by the asserts, codes 4, 2, 8 and 1 read as Raise, Call, Check and Fold, and the
        /// amount is passed as text.
        /// </summary>
        private static string Action(long game, string nick, int code, string amount = "") => $"Action{F}{game}{F}{nick}{F}{code}{F}{amount}";

        private static List<DynamicMessagesSequence> Receive(params string[] messages)
        {
            var sequences = new List<DynamicMessagesSequence>();
            // Each call creates a new receiver, and every sequence it completes reaches the list
            // through the callback.
            var receiver = new DynamicMessagesReceiver(sequences.Add);
            foreach (var msg in messages)
                receiver.OnMessageReceived(msg, SideSoftware.WPNTools);
            return sequences;
        }

        [Fact]
        public void SideSoftwareMessages_MakeSequencesAndTheHand()
        {
            var sequences = Receive(StartHand(7001, 4242), Action(7001, "Ann", 4, "3"), Action(7001, "Bob", 2, "3"), $"Deal{F}7001{F}1{F}Ah{F}Kd{F}10c");

            // The four messages are numbered 1 to 4 on their table, and each carries the handle
            // 4242 from the StartHand.
            Assert.Equal(new[] { 1, 2, 3, 4 }, sequences.Select(x => x.IndexOnTable));
            Assert.All(sequences, x => Assert.Equal(new IntPtr(4242), x.TableHwnd));
            Assert.True(sequences[0].IsStarupMessage);
            Assert.Equal(Rooms.WinningPokerNetwork, sequences[0].Room);

            var manager = new HandFromMessageManager(Rooms.WinningPokerNetwork, SideSoftware.WPNTools, null, null, null);
            // ToList runs GetHand on every sequence in order, so the manager builds the hand up
            // step by step. Last is the hand after the Deal message.
            var hand = sequences.Select(manager.GetHand).ToList().Last();
            Assert.Equal(7001, hand.GameNumber);
            Assert.Equal(new[] { "Ann", "Bob", "Cid", "Dan" }, hand.Players.Select(x => x.Nickname));
            Assert.Equal(80.5, hand.FindPlayer("Bob").InitialStacksize);
            Assert.True(hand.FindPlayer("Bob").PostedSmallBlindFirst && hand.FindPlayer("Cid").PostedBigBlindFirst && hand.FindPlayer("Dan").IsSittingOut);
            Assert.Equal(new[] { "Ann Raise 3", "Bob Call 3" }, hand.StreetDatas[0].Actions.Select(x => $"{x.Nickname} {x.Type} {x.Amount}"));
            Assert.Equal(Streets.Flop, hand.StreetDatas[1].Street);
            // The card written 10c is stored as Tc.
            Assert.Equal("AhKdTc", hand.StreetDatas[1].StreetBoardCards.ToCardsString());

            // No deal came after the flop, so Process leaves Flop as the last street.
            hand.Process(new ZenreVex.Database.RegHelper_EveryoneFish());
            Assert.Equal(Streets.Flop, hand.LastStreet);
            Assert.Equal(Positions.BTN, hand.FindPlayer("Ann").Position);
        }

        [Fact]
        public void ActionBeforeItsStartHand_IsHeldBackUntilTheStartHand()
        {
            // An action whose hand has not started yet produces no sequence.
            var sequences = Receive(Action(7002, "Ann", 8));
            Assert.Empty(sequences);

            // This is a new receiver, yet Ann's earlier action comes out with this StartHand. The
            // held-back message therefore outlives the receiver that got it.
            sequences = Receive(StartHand(7002, 4343), Action(7002, "Bob", 1));
            Assert.Equal(2, sequences.Count);
            Assert.Equal(new[] { DynamicMessageTypes.StartHand, DynamicMessageTypes.Action }, sequences[0].Messages.Select(x => x.Type).ToArray());
            Assert.True(sequences[0].ContainsEarlyActions);

            var manager = new HandFromMessageManager(Rooms.WinningPokerNetwork, SideSoftware.WPNTools, null, null, null);
            var hand = sequences.Select(manager.GetHand).ToList().Last();
            Assert.Equal(new[] { "Ann Check", "Bob Fold" }, hand.GetAllActions().Select(x => $"{x.Nickname} {x.Type}"));
        }

        [Fact]
        public void CaptionMessage_ReadsHexHandleCentsHeroAndAnte()
        {
            // The handle is written in hex, and the amounts are in cents. After the player count
            // comes the hero's name, then records for seat 0, seat 4 (position -1) and an empty
            // seat.
            var msg = $"StartHand{F}7003{F}1A2B{F}25{F}50{F}10{F}9{F}Hero{F}0{S}Hero{S}1000{S}1{S}1{P}4{S}Vil{S}2000{S}-1{S}1{P}5{S}EmptySeat";
            var start = (StartHandMessageData)DynamicMessageParser.Parse(msg, SideSoftware.PartyCaption);

            Assert.Equal(new IntPtr(0x1A2B), start.TableHwnd);
            // 25, 50 and 10 cents read as 0.25, 0.5 and 0.1.
            Assert.Equal(new[] { 0.25, 0.5, 0.1 }, new[] { start.SBAmount, start.BBAmount, start.Ante });
            Assert.Equal("Hero", start.Heroname);
            // The seat with position -1 and the empty seat are skipped; the ante is added to the stack.
            Assert.Equal("Hero, 1, 10.1, SB", start.Players.Single().ToString());
            // In this format an action with code 3 and an empty amount is refused with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => DynamicMessageParser.Parse($"Action{F}7003{F}Hero{F}3{F}", SideSoftware.PartyCaption));
        }

        [Fact]
        public void TableTitles_AreReadPerRoom()
        {
            var mpn = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.Microgaming).GetData("Omaha Pot Limit Cap - Blackpool - 0.5/1");
            Assert.Equal("Blackpool", mpn.TableName);
            Assert.True(mpn.IsOmaha && mpn.IsPotLimit && mpn.IsCap && !mpn.IsHoldem);

            // This title has no stakes part and is read as a tournament, with the text after " - "
            // as the table name.
            var mpnTourney = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.Microgaming).GetData("Sunday 5K - Table 12");
            Assert.True(mpnTourney.IsTourney);
            Assert.Equal("Table 12", mpnTourney.TableName);

            var wpn = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.WinningPokerNetwork).GetData("Kansas - $0.25/$0.50 NL Hold'em CAP");
            Assert.Equal("Kansas", wpn.TableName);
            Assert.True(wpn.IsCap && wpn.IsHoldem && !wpn.IsTourney);

            var winamax = TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.Winamax).GetData("Lisbon 03 / Omaha 0.05-0.10");
            Assert.Equal("Lisbon 03", winamax.TableName);
            Assert.True(winamax.IsOmaha && !winamax.IsTourney);
            Assert.True(TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.Winamax).GetData("Lisbon 04 / Holdem no limit 0.05-0.10").IsHoldem);

            // PokerStars has no title helper, so callers get null and must handle it.
            Assert.Null(TableTitleDataHelperFactory.GeTableTitleDataHelper(Rooms.PokerStars));
        }

        [Theory]
        [InlineData("Kansas", Rooms.WinningPokerNetwork, "Kansas - $0.25/$0.50 NL Hold'em", true)]
        [InlineData("Kansas", Rooms.WinningPokerNetwork, "Kansas - 512 - $0.25/$0.50", false)]
        [InlineData("T 1", Rooms.IPoker, "T 12 - NL Hold'em", false)]
        [InlineData("T 1", Rooms.IPoker, "T 1 - NL Hold'em", true)]
        [InlineData("Table", Rooms.IPoker, "Table 1234", true)]
        [InlineData("Table", Rooms.IPoker, "Table 7", false)]
        [InlineData("Tahiti", Rooms.PokerStars, "Tahiti 2 - $0.01/$0.02", true)]
        [InlineData("Tahiti", Rooms.PokerStars, "Bora - $0.01/$0.02", false)]
        public void TableWindowTitle_MatchesOnlyItsTable(string tableName, Rooms room, string title, bool isMatch)
        {
            // Each room has its own matching rule. For IPoker, "T 1" does not match "T 12", while
            // "Table" matches "Table 1234" but not "Table 7", and these rows hold those cases in
            // place.
            Assert.Equal(isMatch, new FindTableHelper().IsTableMatch(tableName, room, title));
        }

        [Fact]
        public void SavedOffset_PlacesThePanelThereNextTime_AndAnOffTableOneIsDropped()
        {
            var table = new Size(800, 600);
            // The new Guid makes the saved offset apply only to this panel, since
            // ConfigHudDeltas.I is shared.
            var pars = new HudDeltaParams(Rooms.WinningPokerNetwork, 6, new GameTypeInHand(), 3, Guid.NewGuid(), false);
            // This is the position for a 20 × 10 panel with no saved offset.
            var origin = HudDeltaHelper.GetPosition(pars, table, 20, 10);

            // The offset is a fraction of the table size: 0.05 × 800 = 40 across and -0.1 × 600 =
            // -60 down.
            ConfigHudDeltas.I.ShiftDelta(pars, new Point(0.05, -0.1));
            Assert.Equal(new Point(origin.X + 40, origin.Y - 60), HudDeltaHelper.GetPosition(pars, table, 20, 10));
            // The replayer keeps offsets of its own.
            Assert.Equal(origin, HudDeltaHelper.GetPosition(new HudDeltaParams(pars.Room, 6, null, 3, pars.IdInPage, true), table, 20, 10));

            // 2 × 800 = 1600 places the panel well off the table. The position falls back to the
            // origin and the saved entry is removed.
            ConfigHudDeltas.I.ShiftDelta(pars, new Point(2, 0));
            Assert.Equal(origin, HudDeltaHelper.GetPosition(pars, table, 20, 10));
            // The second call shows that the drop sticks.
            Assert.Equal(origin, HudDeltaHelper.GetPosition(pars, table, 20, 10));
            Assert.DoesNotContain(ConfigHudDeltas.I.HudUserDeltas, x => x.Hits(pars));

            // The point (-15, 845) in an 840 × 840 area has to move 15 right to reach 0 and 5 up
            // to get back to 840.
            Assert.Equal(new Point(15, -5), HudDeltaHelper.GetDeltaToHitVisibleArea(new Point(-15, 845), new Size(840, 840)));
        }

        /// <summary>
        /// The check CreateHud applies to a PokerMaster hand: the licence server's refusal (no body)
        /// gives no HUD; an active trial, encrypted for the client's key as the server sends it, does.
        /// </summary>
        [Fact]
        public void PokerMasterLicence_RefusedGivesNoHud_ActiveTrialGivesHud()
        {
            using var key = new RSACryptoServiceProvider(2048);
            // The trial ends seven days from now, so it is active at check time.
            var trial = new PokerMasterLicenseInfo { Trial = new TrialInfo { IsActive = true, DateEnds = DateTime.Now.AddDays(7) } };

            // An answer with no body counts as inactive.
            Assert.False(new PokerMasterLicenseAnswer().IsActive(key));
            // The true argument selects OAEP padding for the encryption.
            Assert.True(new PokerMasterLicenseAnswer { Body = key.Encrypt(trial.SerializeToBytes(), true) }.IsActive(key));
        }
    }
}
