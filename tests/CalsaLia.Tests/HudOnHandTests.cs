/*
 * Runs the HUD's start-of-hand lookup against a database that each test instance creates in its
 * constructor and drops in Dispose; the constructor also points the config and connection provider
 * at that database. Hands built by Hand are stored through one PsdCache and read back through a
 * new one registered in Workflow. HudDataHelper then picks the profile for the hand's game type,
 * and HudData chooses stat page items from each player's stored hand count. The profile repository
 * and both providers are registered before HudDataHelper is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Common.Database;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The HUD on a hand, up to what HudViewLogical builds its panels from: TableHudManager and the
    /// view logicals hold WPF types and do not load under Mono.
    /// </summary>
    public class HudOnHandTests : IDisposable
    {
        private readonly ServerConnection _server = new ServerConnection { Host = "127.0.0.1", Port = 54329 };
        /// <summary>
        /// The GUID in "N" form is 32 hex digits without dashes, so each instance's database name
        /// is unique and no two tests share stored hands.
        /// </summary>
        private readonly string _database = "calsalia_hud_" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// xUnit builds a new instance for every test, so every test starts on a new, empty
        /// database.
        /// </summary>
        public HudOnHandTests()
        {
            DatabaseService.CreateDatabase(_server, _database);
            ConfigDbServer.I.SetCustomServer(_server, _database);
            // Later queries go through ConnectionProvider, which now resolves to this test's
            // database.
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
        }

        public void Dispose()
        {
            // xUnit calls this after each test, failed ones included, so no test database is left
            // on the server.
            PgDatabaseHelper.DropDatabase(_server, _database);
        }

        /// <summary>
        /// In seat order: Ann takes seat 1 and the button, Bob seat 2 and the small blind, Cid seat
        /// 3 and the big blind, Dan seat 4.
        /// </summary>
        private static readonly string[] Table = { "Ann", "Bob", "Cid", "Dan" };

        // The user's hold'em cash game type, whose tables show profile 12.
        private static readonly GameTypeOption CashOption = new GameTypeOption { Id = 90, HudProfileId = 12, GameType = new GameType
        {
            IsHoldem = true, IsCash = true, PlayersInHandRange = ZenreVex.Range.ZeroToInf, TableSizeRange = ZenreVex.Range.ZeroToInf,
            BBAmountRange = ZenreVex.Range.ZeroToInf, AnteRange = ZenreVex.Range.ZeroToInf
        } };

        /// <summary>
        /// Builds a live PokerStars cash hand in its initial state, at a six-max table with blinds
        /// 0.5/1 and every stack at 100. Players are seated from seat 1 in the order given: the
        /// first holds the button, the second posts the small blind, the third the big blind. Only
        /// an empty preflop street is added before Process, which counts every player as a fish.
        /// All hands share CashOption, so they count under game type id 90.
        /// </summary>
        private static Hand Hand(long number, params string[] nicknames)
        {
            var hand = new Hand
            {
                GameNumber = number, Room = Rooms.PokerStars, HhFormatRoom = Rooms.PokerStars, TableSize = 6, SBAmount = 0.5, BBAmount = 1,
                TableHwnd = new IntPtr(5150), TableName = "Table 1", IsLive = true, IsInInitialState = true, GameTypeOption = CashOption
            };
            for (int i = 0; i < nicknames.Length; i++)
                hand.Players.Add(new PlayerInHand(hand)
                {
                    Nickname = nicknames[i], SeatNmb = i + 1, InitialStacksize = 100, IsDealer = i == 0,
                    PostedSmallBlindFirst = i == 1, PostedSmallBlindAmount = i == 1 ? 0.5 : 0, PostedBigBlindFirst = i == 2, PostedBigBlindAmount = i == 2 ? 1 : 0
                });
            hand.StreetDatas.Add(new StreetData { Street = Streets.Preflop });
            return hand.Process(new RegHelper_EveryoneFish());
        }

        private static HudData GetHudDataOnHandStart(Hand hand)
        {
            return HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Dynamic, hand.HeroPlayer, ZenreVex.Common.LogSessions.Hud, new List<string>());
        }

        [Fact]
        public void HandAtTableOfFourStoredPlayers_GetsItsGameTypesProfileAndThePanelsTheStoredStatsSelect()
        {
            // Put first in the user's game types so the hand resolves to it. The finally block
            // removes it because ConfigGameTypes.I outlives this test.
            ConfigGameTypes.I.GameTypes.Insert(0, CashOption);
            try
            {
                // Stored: Ann, Bob and Cid three hands each, Dan one.
                var builder = new PsdCache();
                // Hand 1 seats all four players and hands 2 and 3 seat only Ann, Bob and Cid,
                // giving counts of 3, 3, 3 and 1 under game type 90.
                builder.AddHands(new[] { Hand(1, Table), Hand(2, "Ann", "Bob", "Cid"), Hand(3, "Ann", "Bob", "Cid") });
                builder.Save();
                // Created after Save and registered in Workflow, so the HUD reads stats through
                // this cache rather than the one that wrote them.
                var cache = new PsdCache();
                Workflow.RegisterInstance(cache);

                var always = new StatPageItem();
                // The first item has default display options and is shown to everyone. The second
                // is shown only from 2 hands up, so Dan's single hand leaves it out.
                var regulars = new StatPageItem { DisplayOptions = new DisplayOptions { HandsRange = new ZenreVex.Range(2, double.PositiveInfinity) } };
                var otherProfile = new HudProfile { Id = 11, Popup = new Popup() };
                // Profile 11 has no pages. Profile 12 matches CashOption.HudProfileId and holds
                // the one page with both items.
                var cashProfile = new HudProfile { Id = 12, Popup = new Popup { StatPages = { new StatPage { StatPageItems = { always, regulars } } } } };
                var profiles = new Repository<HudProfile>(Path.GetTempPath());
                profiles.ListObjects.AddRange(new[] { otherProfile, cashProfile });
                Workflow.RegisterInstance(profiles);
                // As HudModule does, before HudDataHelper is first used.
                Workflow.RegisterInstance(new HudProfileProxyProvider());
                Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfileForGametypeProvider());
                // Hand 4 is never saved, so the counts stay as the three stored hands left them.
                Hand hand = Hand(4, Table);
                HudData hudData = GetHudDataOnHandStart(hand);

                // Same instance: the profile comes out of the registered repository by
                // CashOption's id 12.
                Assert.Same(cashProfile, hudData.HudProfile);
                Assert.True(hudData.IsInitialHandState);
                Assert.Equal(hand.TableHwnd, hudData.TableHwnd);

                var shown = new Dictionary<string, List<StatPageItem>>();
                foreach (PlayerInHand player in hand.Players)
                {
                    // Stats are found by the player's alias key for the room, then narrowed to
                    // game type 90 for both the count and the full game-type data.
                    PlayerStatisticsData psd = PsdCacheHelper.GetPsd(player.Nickname.ToPlayerAliasKey(hand.Room));
                    int handsCount = psd.GetHandsCount(hand.GameTypeOption.Id);
                    shown[player.Nickname] = hudData.GetStatPageItemsToShow(player, handsCount, true, psd.GetGameTypeDataFull(hand.GameTypeOption.Id), false);
                }

                Assert.Equal(new[] { 3, 3, 3, 1 }, Table.Select(x => cache.GetPsd(x.ToNicknameRoom(Rooms.PokerStars)).GetHandsCount(CashOption.Id)));
                // A count of 3 falls inside the range 2 to infinity and shows both items. Dan's
                // count of 1 shows only the unconditional one.
                Assert.All(new[] { "Ann", "Bob", "Cid" }, x => Assert.Equal(new[] { always, regulars }, shown[x]));
                Assert.Equal(new[] { always }, shown["Dan"]);
            }
            finally
            {
                ConfigGameTypes.I.GameTypes.Remove(CashOption);
            }
        }

        [Fact]
        public void HandWhoseGameTypeNamesAProfile_GetsThatProfile()
        {
            // Another fitting game type, with profile 23, stands first in the user's list.
            var other = new GameTypeOption { Id = 71, HudProfileId = 23, GameType = CashOption.GameType };
            // Put at the head of the list, so a lookup that took the first fitting game type would
            // land on profile 23.
            ConfigGameTypes.I.GameTypes.Insert(0, other);
            try
            {
                var profiles = new Repository<HudProfile>(Path.GetTempPath());
                // Both profiles exist, so the outcome depends only on which id is asked for.
                profiles.ListObjects.AddRange(new[] { new HudProfile { Id = 23, Popup = new Popup() }, new HudProfile { Id = 22, Popup = new Popup() } });
                Workflow.RegisterInstance(profiles);
                Workflow.RegisterInstance(new HudProfileProxyProvider());
                Workflow.RegisterInstance<IProfileForGametypeProvider>(new ProfileForGametypeProvider());
                Hand hand = Hand(1, Table);
                // The hand's own option, id 72, names profile 22 and is not in the user's list.
                hand.GameTypeOption = new GameTypeOption { Id = 72, HudProfileId = 22, GameType = CashOption.GameType };

                // 22 rather than 23: the option set on the hand decides the profile ahead of the
                // order of the user's list.
                Assert.Equal(22, GetHudDataOnHandStart(hand).HudProfile.Id);
            }
            finally
            {
                ConfigGameTypes.I.GameTypes.Remove(other);
            }
        }
    }
}
