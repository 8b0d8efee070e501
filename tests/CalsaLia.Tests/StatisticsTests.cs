/*
 * Checks in memory, with no database, how StatsBuilder turns processed hands into per-player
 * PlayerStatisticsData. It also checks how that data feeds case and opportunity counts, winnings,
 * tournament summaries, report rows, sessions, the hand plot and the postflop diagram. The
 * constructor resets the shared ConfigGameTypes singleton to four game types, so sums over
 * subtypes come out the same in every test. The PreflopHand overloads seat three players, put the
 * given actions on a preflop street placed first, and process the hand. FlopHand adds a flop
 * before calling them, and Build collects Zed's data only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class StatisticsTests
    {
        /// <summary>
        /// Every option shares the same base ranges and differs only in fast tables, cap tables and
        /// maximum table size. An option made with the defaults, like 5 below, therefore matches
        /// option 1 exactly.
        /// </summary>
        private static GameTypeOption Option(int id, bool isZoom = false, bool isCap = false, double maxTableSize = 10)
        {
            return new GameTypeOption
            {
                Id = id,
                GameType = new GameType
                {
                    IsHoldem = true, IsNoLimit = true, IsCash = true, IsZoom = isZoom, IsCap = isCap, PlayersInHandRange = new Range(2, 10),
                    TableSizeRange = new Range(2, maxTableSize), BBAmountRange = Range.ZeroToInf, AnteRange = Range.ZeroToInf
                }
            };
        }

        /// <summary>
        /// Game types: 1 NL Hold'em cash; under it 2 (its fast tables) and 3 (cap tables); under 2,
        /// 4 (fast, up to 6 seats).
        /// </summary>
        public StatisticsTests()
        {
            // The singleton keeps its options between tests, and other tests add their own.
            // Without Clear, extra options would change the subtype sums checked here.
            ConfigGameTypes.I.GameTypes.Clear();
            ConfigGameTypes.I.GameTypes.AddRange(new[] {Option(1), Option(2, true), Option(3, false, true), Option(4, true, false, 6)});
        }

        private static ActionInHand Act(string nickname, ActionTypes type, double amount = 0)
        {
            // Street is left unset here; PreflopHand sets it on every action.
            return new ActionInHand {Nickname = nickname, Type = type, Amount = amount};
        }

        /// <summary>
        /// Three-handed preflop, blinds 0.5/1: Zed on the button, Bob small blind, Amy big blind.
        /// </summary>
        private static Hand PreflopHand(int number, string winner, double pot, params ActionInHand[] actions)
        {
            // Hands made by number use game type option 3. That is why the tests read
            // GetGameTypeData(3) and GetHandsCount(3).
            return PreflopHand(new Hand {GameNumber = number, GameTypeOption = new GameTypeOption {Id = 3}}, winner, pot, actions);
        }

        /// <summary>
        /// This overload lets a caller preset currency, tournament data, game number or later
        /// streets before the seats and preflop are added.
        /// </summary>
        private static Hand PreflopHand(Hand hand, string winner, double pot, params ActionInHand[] actions)
        {
            hand.Room = hand.HhFormatRoom = Rooms.PokerStars;
            // A hand made without a game number ends up with IdInDatabase 0.
            hand.IdInDatabase = (int)hand.GameNumber;
            hand.TableSize = 6;
            hand.SBAmount = 0.5;
            hand.BBAmount = 1;
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Zed", SeatNmb = 1, IsDealer = true, InitialStacksize = 100});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Bob", SeatNmb = 2, PostedSmallBlindFirst = true, PostedSmallBlindAmount = 0.5, InitialStacksize = 100});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Amy", SeatNmb = 3, PostedBigBlindFirst = true, PostedBigBlindAmount = 1, InitialStacksize = 100});
            foreach (ActionInHand x in actions)
                x.Street = Streets.Preflop;
            // Inserting at index 0 keeps preflop ahead of any street the caller already added,
            // such as FlopHand's flop.
            hand.StreetDatas.Insert(0, new StreetData {Street = Streets.Preflop, Actions = new List<ActionInHand>(actions)});
            hand.FindPlayer(winner).PotWonAtSd = pot;
            return hand.Process(new RegHelper_EveryoneFish());
        }

        /// <summary>
        /// Raise first in: the player raises while no one has raised before him.
        /// </summary>
        private static CompiledFilter RaiseFirstIn()
        {
            var row = new ActionInFilterRow();
            // IsFirstRaiseOnStreetPossible limits the opportunity to players with no raise before
            // them. A limp in front still leaves the opportunity.
            row.Actions.Add(new ActionInFilter(ActionTypes.Raise, true).SetPar(ActionParameters.IsFirstRaiseOnStreetPossible));
            var filter = new Filter {Id = 1, Name = "RFI"};
            filter.GetOrCreateStreetOptions(Streets.Preflop).ActionRows.Add(row);
            return CompiledFilter.FromFilter(filter);
        }

        /// <summary>
        /// A row of a villain's raise only: the player acting after the raise counts the hand.
        /// </summary>
        [Fact]
        public void AVillainOnlyRowCountsTheHandsOfThePlayerActingAfterIt()
        {
            var row = new ActionInFilterRow();
            row.Actions.Add(new ActionInFilter(ActionTypes.Raise, false));
            var filter = new Filter {Id = 5};
            filter.GetOrCreateStreetOptions(Streets.Preflop).ActionRows.Add(row);
            var amy = new PlayerStatisticsData();
            var builder = new StatsBuilder(new[] {CompiledFilter.FromFilter(filter)});

            // Amy folds both times but faces Zed's raise in hand 1 and Bob's in hand 2, so each
            // hand counts.
            builder.AddHand(PreflopHand(1, "Zed", 2.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold)), x => x.Nickname == "Amy" ? amy : new PlayerStatisticsData());
            builder.AddHand(PreflopHand(2, "Bob", 2, Act("Zed", ActionTypes.Fold), Act("Bob", ActionTypes.Raise, 3), Act("Amy", ActionTypes.Fold)), x => x.Nickname == "Amy" ? amy : new PlayerStatisticsData());

            Assert.Equal(2, amy.GetGameTypeData(3).GetStatData(5).Opportunities);
        }

        [Fact]
        public void HandsGiveThePlayersTheCasesAndOpportunitiesOfAPreflopStat()
        {
            var psds = new Dictionary<string, PlayerStatisticsData>();
            var builder = new StatsBuilder(new[] {RaiseFirstIn()});
            // Each nickname gets one data object on first sight, with Player set. Later hands
            // reuse that same object.
            PlayerStatisticsData GetPsd(NicknameRoom player) =>
                psds.TryGetValue(player.Nickname, out var psd) ? psd : psds[player.Nickname] = new PlayerStatisticsData {Player = player};

            // Zed raises first and takes the blinds; Bob raises first; Zed limps, Bob folds, Amy
            // checks; everyone folds to Amy.
            builder.AddHand(PreflopHand(1, "Zed", 2.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold)), GetPsd);
            builder.AddHand(PreflopHand(2, "Bob", 2, Act("Zed", ActionTypes.Fold), Act("Bob", ActionTypes.Raise, 3), Act("Amy", ActionTypes.Fold)), GetPsd);
            builder.AddHand(PreflopHand(3, "Amy", 2.5, Act("Zed", ActionTypes.Call, 1), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Check)), GetPsd);
            builder.AddHand(PreflopHand(4, "Amy", 1.5, Act("Zed", ActionTypes.Fold), Act("Bob", ActionTypes.Fold)), GetPsd);

            // Zed acts first, so each of the 4 hands is an opportunity, even hand 4 where he
            // folds. Only hand 1 is a case: 1 / 4 = 25%. In that hand the pot of 2.5 holds his
            // called 1, so he nets 1.5. He wins, but nobody stays to a showdown.
            StatData zed = psds["Zed"].GetGameTypeData(3).GetStatData(1);
            Assert.Equal(4, psds["Zed"].GetHandsCount(3));
            Assert.Equal(1, zed.Cases);
            Assert.Equal(4, zed.Opportunities);
            Assert.Equal(25, zed.StatValueDouble());
            Assert.Equal(1.5, zed.AmountWon, 6);
            Assert.Equal(1, zed.WonHandCases);
            Assert.Equal(0, zed.WentToSdCases);

            // Bob faced a raise in the first hand: no opportunity there.
            StatData bob = psds["Bob"].GetGameTypeData(3).GetStatData(1);
            Assert.Equal(1, bob.Cases);
            Assert.Equal(3, bob.Opportunities);

            // Amy only ever acted after a raise or a limp, or not at all.
            Assert.Equal(4, psds["Amy"].GetHandsCount(3));
            Assert.Equal(1, psds["Amy"].GetGameTypeData(3).GetOpportunities(1));
            Assert.Equal(0, psds["Amy"].GetGameTypeData(3).GetStatData(1).Cases);
        }
    
        /// <summary>
        /// Only Zed's data is kept; the other players get throwaway objects. With no filters, only
        /// base data, winnings and report rows are filled.
        /// </summary>
        private static PlayerStatisticsData Build(params Hand[] hands)
        {
            var psd = new PlayerStatisticsData();
            var builder = new StatsBuilder(new CompiledFilter[0]);
            foreach (Hand hand in hands)
                builder.AddHand(hand, x => x.Nickname == "Zed" ? psd : new PlayerStatisticsData());
            return psd;
        }

        [Fact]
        public void CashWinningsAreCountedInTheMainCurrency()
        {
            // Both settings live on a shared singleton, so the test sets them itself before
            // building.
            ConfigCurrencies.I.MainCurrency = Currencies.Dollar;
            ConfigCurrencies.I.YuanToUSDRatio = 0.14;

            // Zed takes the blinds (1.5 big blinds) at a dollar table and at a yuan table.
            PlayerStatisticsData psd = Build(
                PreflopHand(1, "Zed", 2.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold)),
                PreflopHand(new Hand {Currency = Currencies.Yuan, GameTypeOption = new GameTypeOption()}, "Zed", 2.5,
                    Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold)));

            // Zed nets 1.5 in each hand: 1.5 dollars plus 1.5 yuan at 0.14 gives 1.71. In big
            // blinds, currency plays no part: 1.5 + 1.5 = 3. Over 2 hands that is 1.5 per hand, or
            // 150 per hundred hands.
            PlayerStatisticsWinData cash = psd.WinnningsSummary.CashWinData;
            Assert.Equal(2, cash.HandsCount);
            Assert.Equal(1.5 + 1.5 * 0.14, cash.NetWon, 6);
            Assert.Equal(3, cash.NetWonInBB, 6);
            Assert.Equal(150, cash.WinRate, 6);
            Assert.True(psd.HasCashDatas());
            Assert.False(psd.HasTourneyDatas());
        }

        [Fact]
        public void ATournamentFinishRebuyAndBountyGoIntoWinningsAndTheSummary()
        {
            ConfigCurrencies.I.MainCurrency = Currencies.Dollar;
            // The buy-in and the rebuy are both 11; the rake is kept apart from them.
            var info = new TournamentInfo {TournamentId = 77, BuyIn = 11, Rake = 1, RebuyAmount = 11};
            Hand hand = PreflopHand(new Hand {IsTourney = true, TournamentInfo = info, GameTypeOption = new GameTypeOption()}, "Amy", 1.5,
                Act("Zed", ActionTypes.Fold), Act("Bob", ActionTypes.Fold));
            // Zed leaves second for 30 after one rebuy of 11, with a bounty of 5.
            hand.FindPlayer("Zed").TournamentInfo = new PlayerTournamentInfo {LeftTournament = true, Place = 2, Prize = 30, Bounty = 5, RebuyAmount = 11, RebuysCount = 1};

            PlayerStatisticsData psd = Build(hand);

            TournamentsWinData won = psd.WinnningsSummary.TournamentsWinData;
            // The first entry and one rebuy make 2 buy-ins. Prize 30 plus bounty 5 is 35, set
            // against 2 × 11 = 22 paid, for 13.
            Assert.Equal(1, won.CompletedTournamentsCount);
            Assert.Equal(2, won.BuyinsCount);
            Assert.Equal(5, won.Bounties, 6);
            Assert.Equal(35 - 22, won.NetWon, 6);
            PlayerTournamentSummary summary = psd.TournamentSummaries.GetSummary(77);
            Assert.Equal(2, summary.Place);
            Assert.Equal(1, summary.RebuysCount);
            Assert.Equal(35 - 11 - 11, summary.NetWon(info).Value, 6);

            // An alias of Zed and Bob adds up their summaries of the tournament (as AliasHelper
            // does), the same each time, and leaves each account's own as it was.
            var psds = new Dictionary<string, PlayerStatisticsData>();
            // The same hand is built again, this time with a data object for each of the three
            // players.
            new StatsBuilder(new CompiledFilter[0]).AddHand(hand, x => psds.TryGetValue(x.Nickname, out var p) ? p : psds[x.Nickname] = new PlayerStatisticsData {Player = x});
            PlayerStatisticsData Alias() => new PlayerStatisticsData().AddData(psds["Zed"], true).AddData(psds["Bob"], true);
            // The first alias is thrown away. The assertions below then show that building it
            // again gives the same figures, so AddData does not change the accounts it adds.
            Alias();
            // 2 is Zed's one hand plus Bob's one hand in tournament 77.
            Assert.Equal(2, Alias().TournamentSummaries.GetSummary(77).HandsCount);
            Assert.Equal(1, psds["Zed"].TournamentSummaries.GetSummary(77).HandsCount);
        }
    
        [Fact]
        public void DisplayRulesDecideOnHandStartOnTheHandAndOnThePlayersActions()
        {
            Hand hand = PreflopHand(1, "Amy", 2.5, Act("Zed", ActionTypes.Call, 1), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Check));
            PlayerInHand zed = hand.FindPlayer("Zed"), bob = hand.FindPlayer("Bob");
            // Zed is the dealer and so on the button; Bob is in the small blind.
            var onButton = new DisplayOptions {Position = Positions.BTN};

            Assert.True(DisplayOptionsHelper.HitsOnHandStart(hand, zed, null, onButton, 10, true, null, 0));
            Assert.False(DisplayOptionsHelper.HitsOnHandStart(hand, bob, null, onButton, 10, true, null, 0));

            // The hero straddles: the option asks for it, and another asks for the opposite.
            zed.IsHero = true;
            hand.PlayerOnStraddle = zed;
            Assert.True(DisplayOptionsHelper.HitsInitialOptions(hand, bob, zed, new DisplayOptions {HeroPostedStraddle = true}, 10, true, null, 0));
            Assert.False(DisplayOptionsHelper.HitsInitialOptions(hand, bob, zed, new DisplayOptions {HeroNotPostedStraddle = true}, 10, true, null, 0));

            var after3bet = new DisplayOptions {IsPlayerDid3bet = true};
            // With the same option, only the Did3betPreflop flag differs between the two cases.
            Assert.True(DisplayOptionsHelper.HitsDynamicOptions(after3bet, new PlayerDynamicDisplayData {Did3betPreflop = true, PlayersLeftCount = 2}));
            Assert.False(DisplayOptionsHelper.HitsDynamicOptions(after3bet, new PlayerDynamicDisplayData {PlayersLeftCount = 2}));
        }
    
        [Fact]
        public void AReportKeepsTheRowsOfItsDatesGameTypeAndPreflopAction()
        {
            // Sets the day played, at 20:00, on a hand that has already been built.
            Hand Dated(Hand hand, int day)
            {
                hand.DatePlayed = new DateTime(2026, 3, day, 20, 0, 0);
                return hand;
            }

            // Zed raises first at 0.5/1 on the 1st and the 2nd, folds on the 2nd, raises first at
            // 1/2 on the 2nd and at 0.5/1 on the 5th.
            PlayerStatisticsData psd = Build(
                Dated(PreflopHand(1, "Zed", 2.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold)), 1),
                Dated(PreflopHand(2, "Zed", 2.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold)), 2),
                Dated(PreflopHand(3, "Amy", 1.5, Act("Zed", ActionTypes.Fold), Act("Bob", ActionTypes.Fold)), 2),
                Dated(PreflopHand(4, "Zed", 2.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold)), 5));
            // This hand is built on its own and merged with AddData, so its report row joins
            // Zed's. Its big blind of 2 puts it outside the filter's BbAmount of 0 to 1.
            Hand bigger = PreflopHand(new Hand {GameNumber = 5, GameTypeOption = new GameTypeOption()}, "Zed", 2.5,
                Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold));
            bigger.BBAmount = 2;
            psd.AddData(Build(Dated(bigger, 2)), true);

            // Hand 2, played at 20:00 on the To day, must be kept for the count of 2 below. So the
            // range takes To as a whole day.
            var dates = new ReportDateRange {From = new DateTime(2026, 3, 1), To = new DateTime(2026, 3, 2)};
            var filter = new ReportHandDataFilter {BbAmount = new Range(0, 1), IsNoLimit = true};
            filter.ActionFilter.PreflopActionRows.Add(PreflopActionRows.R);
            var helper = new ReportFilterHelper(new ReportFilter {ReportHandDataFilter = filter}, psd, false);
            // Rows kept: hands 1 and 2. Hand 3 is dropped by the raise row because Zed folded.
            // Hand 4 is outside the dates, and the 1/2 hand fails BbAmount.
            var rows = psd.ReportData.CashDatas.Where(x => dates.Hits(x.Date) && helper.ProcessReportHandData(x))
                .GroupBy(ReportGameType.FromReportHandData).ToList();

            Assert.Single(rows);
            Assert.Equal("NL 100$, 6max", rows[0].Key.ToString());
            Assert.Equal(2, rows[0].Count());
            // Zed nets 1.5 in each of the two hands.
            Assert.Equal(3, rows[0].Sum(x => x.AmountWon), 6);

            // No one 3-bets in any hand, so facing a 3-bet leaves no row.
            filter.ActionFilter.PreflopActionFacing.Add(PreflopActionFacing.ThreeBet);
            helper = new ReportFilterHelper(new ReportFilter {ReportHandDataFilter = filter}, psd, false);
            Assert.DoesNotContain(psd.ReportData.CashDatas, x => dates.Hits(x.Date) && helper.ProcessReportHandData(x));
        }
    
        [Fact]
        public void AGameTypesFigureAddsItsSubtypes()
        {
            // 5 is the same game type as 1: neither is under the other.
            ConfigGameTypes.I.GameTypes.Add(Option(5));
            var psd = new PlayerStatisticsData();
            var hero = "Hero".ToNicknameRoom(Rooms.PokerStars);
            // Each pair is a game type id and its hand count. Every count is written three times:
            // as hands, as opportunities of stat 7, and as the hero's hands.
            foreach (var (id, hands) in new[] {(2, 5), (3, 2), (4, 1), (5, 3)})
            {
                psd.GetOrCreateGameTypeData(id).HandsCount = hands;
                psd.GetOrCreateGameTypeData(id).GetOrCreateStatData(7).Opportunities = hands;
                psd.GetOrCreateHerosGameTypeData(new GameTypeStatDataKey(id, hero)).HandsCount = hands;
            }

            // Type 1 has no hands of its own. It sums its subtypes: 2 (5) + 3 (2) + 4 (1) = 8.
            // Type 5 gets 3 of its own plus those same 8, giving 11.
            Assert.Equal(8, psd.GetHandsCount(1));
            Assert.Equal(11, psd.GetHandsCount(5));
            Assert.Equal(8, psd.GetGameTypeDataFull(1).GetOpportunities(7));
            // Type 2 sums itself and 4: 5 + 1 = 6. Type 3 has no subtype, so it stays 2.
            Assert.Equal(6, psd.GetHandsCount(2));
            Assert.Equal(2, psd.GetHandsCount(3));
            Assert.Equal(8, psd.GetHerosGameTypeDataFull(new GameTypeStatDataKey(1, hero)).HandsCount);
            // Type 4 has no subtypes, so the hero's figure is just its own 1.
            Assert.Equal(1, psd.GetHerosGameTypeDataFull(new GameTypeStatDataKey(4, hero)).HandsCount);

            // A hand added later shows in the figures.
            psd.GetOrCreateGameTypeData(4).HandsCount++;
            Assert.Equal(9, psd.GetHandsCount(1));

            // The hero's data is stored with the rest.
            var read = global::Common.ProtoHelper.Deserialize<PlayerStatisticsData>(global::Common.ProtoHelper.SerializeToBytes(psd));
            Assert.Equal(8, read.GetHerosGameTypeDataFull(new GameTypeStatDataKey(1, hero)).HandsCount);
            Assert.Equal(9, read.GetHandsCount(1));
        }
    
        [Fact]
        public void HandsTwoHoursApartMakeTwoSessions()
        {
            Hand At(int number, int hour, int minute)
            {
                Hand hand = PreflopHand(number, "Zed", 2.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold));
                hand.DatePlayed = new DateTime(2026, 3, 1, hour, minute, 0);
                return hand;
            }

            // The hands come at 10:00, 10:20 and 12:20. The two-hour gap before the third starts a
            // new session. The first session runs 20 minutes, with 1.5 big blinds won per hand,
            // which is 150 per hundred.
            var sessions = new CashSessionsViewModel {Psd = Build(At(1, 10, 0), At(2, 10, 20), At(3, 12, 20))};
            // Load returns a task, and Wait blocks until the sessions are ready.
            sessions.Load().Wait();

            Assert.True(sessions.IsLoaded);
            Assert.Equal(2, sessions.Sessions.Count);
            Assert.Equal(2, sessions.Sessions[0].HandsCount);
            Assert.Equal(TimeSpan.FromMinutes(20), sessions.Sessions[0].Duration);
            Assert.Equal(150, sessions.Sessions[0].WinRate, 6);
            Assert.Equal(1, sessions.Sessions[1].HandsCount);
        }
    
        /// <summary>
        /// An alias of Zed and Bob (their statistics added up as AliasHelper does) has both
        /// accounts' rows of each hand in its sessions.
        /// </summary>
        [Fact]
        public void AnAliasSessionsCountTheRowsOfAllItsAccounts()
        {
            var psds = new Dictionary<string, PlayerStatisticsData>();
            var builder = new StatsBuilder(new CompiledFilter[0]);
            foreach (int number in new[] {1, 2})
                builder.AddHand(PreflopHand(number, "Zed", 2.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold)),
                    x => psds.TryGetValue(x.Nickname, out var p) ? p : psds[x.Nickname] = new PlayerStatisticsData {Player = x});
            var sessions = new CashSessionsViewModel {Psd = new PlayerStatisticsData().AddData(psds["Zed"], true).AddData(psds["Bob"], true)};

            sessions.Load().Wait();

            // Each of the 2 hands gives a row for Zed and one for Bob, making 4.
            Assert.Equal(4, sessions.Sessions.Single().HandsCount);
            // Zed nets 1.5 and Bob loses his small blind of 0.5 in each of the two hands.
            Assert.Equal(2 * 1.5 - 2 * 0.5, sessions.Sessions.Single().NetWon, 6);
        }

        /// <summary>
        /// The sessions report keeps the hands its report filter keeps: applying "raised
        /// preflop" in the filter's popup loads the sessions again without the hand Zed folded.
        /// </summary>
        [Fact]
        public void TheSessionsReportFollowsItsReportFilter()
        {
            var sessions = new CashSessionsViewModel {Psd = Build(
                PreflopHand(1, "Zed", 2.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold)),
                PreflopHand(2, "Amy", 1.5, Act("Zed", ActionTypes.Fold), Act("Bob", ActionTypes.Fold)))};
            sessions.Load().Wait();
            Assert.Equal(2, sessions.Sessions.Single().HandsCount);

            // The selection is made while the popup is open and closed afterwards. The reload that
            // follows runs asynchronously, so the test waits up to 10 seconds for IsLoaded.
            sessions.ReportFilterState.IsPopupOpened = true;
            sessions.ReportFilterState.ReportFilter.ReportHandDataFilter.ActionFilter.PreflopActionRows.Single(x => x.Row == PreflopActionRows.R).IsSelected = true;
            sessions.ReportFilterState.IsPopupOpened = false;

            Assert.True(SpinWait.SpinUntil(() => sessions.IsLoaded, 10000));
            // Only hand 1, where Zed raised, is left, with his 1.5.
            Assert.Equal(1, sessions.Sessions.Single().HandsCount);
            Assert.Equal(1.5, sessions.Sessions.Single().NetWon, 6);
        }

        /// <summary>
        /// 7 hands: 5 at the fast tables (2), 2 only under their parent (1).
        /// </summary>
        [Fact]
        public void ThePopupsGameTypeIsTheOneWithMostHandsItsSubtypesIncluded()
        {
            var psd = new PlayerStatisticsData();
            psd.GetOrCreateGameTypeData(1).HandsCount = 2;
            psd.GetOrCreateGameTypeData(2).HandsCount = 5;

            // Type 1 with its subtype counts 2 + 5 = 7, more than type 2's 5, so type 1 is chosen.
            Assert.Equal(1, psd.GetMajorGameType(false).Id);
        }

        [Fact]
        public void TheHandPlotShowsEachStreetWithFoldsInARowTakenTogether()
        {
            Hand hand = FlopHand();

            HandPlotInfo plot = HandPlotInfo.FromHand(hand);

            Assert.Equal(new[] {Streets.Preflop, Streets.Flop}, plot.Streets.Select(x => x.Street).ToArray());
            StreetHandPlotInfo preflop = plot.Streets[0], flop = plot.Streets[1];
            // The preflop actions are Zed's raise, Bob's single fold turned into a folds group of
            // 1, and Amy's call.
            Assert.Equal(3, preflop.Actions.Count);
            Assert.Equal(ActionTypes.Raise, ((SingleActionHandPlotInfo)preflop.Actions[0]).Type);
            Assert.Equal(1, ((MultipleFoldsActionHandPlotInfo)preflop.Actions[1]).FoldsCount);
            Assert.Equal("Amy", ((SingleActionHandPlotInfo)preflop.Actions[2]).Nickname);
            Assert.Equal("AhKs7d", flop.Board);
            // The flop pot is Bob's 0.5 plus Zed's 3 plus Amy's 3 (her big blind and the call of
            // 2).
            Assert.Equal(6.5, flop.Pot, 6);
            Assert.Equal(4, ((SingleActionHandPlotInfo)flop.Actions[1]).Amount, 6);
            // Amy's single fold on the flop still becomes a folds group.
            Assert.IsType<MultipleFoldsActionHandPlotInfo>(flop.Actions[2]);
            Assert.Equal(3, plot.PlayersCount);
            Assert.Equal(Positions.BTN, plot.GetPlayer("Zed").Position);
        }
    
        private static Hand FlopHand()
        {
            // Zed raises, Bob folds, Amy calls; on the flop Amy checks, Zed bets and Amy folds.
            var hand = new Hand {GameNumber = 9, GameTypeOption = new GameTypeOption {Id = 3}};
            // The flop is added before the call; PreflopHand then puts the preflop street in front
            // of it.
            hand.StreetDatas.Add(new StreetData {Street = Streets.Flop, StreetBoardCards = "AhKs7d".ReadCards(), Actions = new List<ActionInHand>
            {
                new ActionInHand {Nickname = "Amy", Type = ActionTypes.Check, Street = Streets.Flop},
                new ActionInHand {Nickname = "Zed", Type = ActionTypes.Bet, Amount = 4, Street = Streets.Flop},
                new ActionInHand {Nickname = "Amy", Type = ActionTypes.Fold, Street = Streets.Flop}
            }});
            return PreflopHand(hand, "Zed", 6.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Call, 2));
        }

        private static Filter TwoStreets(ActionTypes preflop, ActionTypes flop, bool isStreetsOR)
        {
            // The filter has id 2 and one row per street, each holding only the player's own
            // action.
            var filter = new Filter {Id = 2, IsStreetsOR = isStreetsOR};
            var preflopRow = new ActionInFilterRow();
            preflopRow.Actions.Add(new ActionInFilter(preflop, true));
            filter.GetOrCreateStreetOptions(Streets.Preflop).ActionRows.Add(preflopRow);
            var flopRow = new ActionInFilterRow();
            flopRow.Actions.Add(new ActionInFilter(flop, true));
            filter.GetOrCreateStreetOptions(Streets.Flop).ActionRows.Add(flopRow);
            return filter;
        }

        /// <summary>
        /// Streets of a filter: by default the earlier ones are conditions and the last one holds
        /// the decision; with IsStreetsOR one street is enough.
        /// </summary>
        [Fact]
        public void AFilterOfTwoStreetsNeedsBothOrOneOfThem()
        {
            Hand hand = FlopHand();
            var analyzer = new HandStrengthAnalyzer(hand);
            Filter cbetFilter = TwoStreets(ActionTypes.Raise, ActionTypes.Bet, false);
            // Bets of up to two thirds of the pot, and of more.
            cbetFilter.BetSizing.BetSizingOptions.Add(new BetSizingOption {IdShort = 1, ActionType = ActionTypes.Bet, HandStage = HandStage.Postflop, ToPot = true}.WithAmountRange(0, 0.67));
            cbetFilter.BetSizing.BetSizingOptions.Add(new BetSizingOption {IdShort = 2, ActionType = ActionTypes.Bet, HandStage = HandStage.Postflop, ToPot = true}.WithAmountRange(0.67, 5));
            CompiledFilter cbet = CompiledFilter.FromFilter(cbetFilter);
            CompiledFilter callOrCheck = CompiledFilter.FromFilter(TwoStreets(ActionTypes.Call, ActionTypes.Check, true));

            HitCaseOpp zed = FilterChecker.Check(hand, hand.FindPlayer("Zed"), cbet, analyzer).HitCaseOpp;
            Assert.True(zed.Opp && zed.Case);
            CheckFilterData zedCbet = FilterChecker.Check(hand, hand.FindPlayer("Zed"), cbet, analyzer);
            Assert.Equal(ActionTypes.Bet, zedCbet.HitedActionType);
            BetSizingDataSet sizings = new StatData().Update(zedCbet).BetSizingDataSet;
            // The bet counts as a case only in option 1. Option 2 still counts the opportunity.
            Assert.Equal(1, sizings.Get(1).Cases);
            Assert.Equal(0, sizings.Get(2).Cases);
            Assert.Equal(1, sizings.Get(2).Opportunities);
            // Amy did not raise preflop, so she has no opportunity for the raise-then-bet filter.
            Assert.False(FilterChecker.Check(hand, hand.FindPlayer("Amy"), cbet, analyzer).HitCaseOpp.Opp);

            // Amy calls preflop and checks the flop, so she is a case. Zed has an opportunity but
            // raised and bet, so he is not a case.
            HitCaseOpp amy = FilterChecker.Check(hand, hand.FindPlayer("Amy"), callOrCheck, analyzer).HitCaseOpp;
            Assert.True(amy.Opp && amy.Case);
            zed = FilterChecker.Check(hand, hand.FindPlayer("Zed"), callOrCheck, analyzer).HitCaseOpp;
            Assert.True(zed.Opp);
            Assert.False(zed.Case);
        }

        /// <summary>
        /// The filter is a single hand-strength cell that matches the given flop hand values.
        /// </summary>
        private static Filter HandStrength(int id, HandValues flopHandValues)
        {
            var filter = new Filter {Id = id};
            filter.HandStregth.Card.Cells.Add(new HandStrengthCardCell {FlopHandValueMask = flopHandValues});
            return filter;
        }

        /// <summary>
        /// The postflop diagram: a hit of the filter goes to its hand-strength groups whose own
        /// filter picks the player's hand out.
        /// </summary>
        [Fact]
        public void APostflopHitGoesToTheHandStrengthGroupsItsCardsMake()
        {
            Hand hand = FlopHand();
            // AcQd on AhKs7d makes top pair of aces. It matches filter 20 (top pair) and not
            // filter 21 (high card).
            hand.FindPlayer("Zed").PocketCards = "AcQd".TryParsePocketCards();
            var filters = new Repository<Filter>();
            filters.ListObjects.AddRange(new[] {HandStrength(20, HandValues.TopPair), HandStrength(21, HandValues.HighCard)});
            Workflow.RegisterInstance(filters);
            var groups = new Repository<FilterGroup>();
            // Group 10 wraps filter 21 and group 11 wraps filter 20, both registered in the shared
            // Workflow container.
            groups.ListObjects.AddRange(new[] {new FilterGroup {Id = 10, FilterId = 21}, new FilterGroup {Id = 11, FilterId = 20}});
            Workflow.RegisterInstance(groups);
            Filter cbet = TwoStreets(ActionTypes.Raise, ActionTypes.Bet, false);
            cbet.PostflopGroupsIdsHoldem.AddRange(new[] {10, 11});

            StatData stat = new StatData().Update(FilterChecker.Check(hand, hand.FindPlayer("Zed"), CompiledFilter.FromFilter(cbet), new HandStrengthAnalyzer(hand)));

            PostflopDiagramDataProxy diagram = stat.GetPostlopDiagramDataProxy(cbet, false, toSort: false);
            Assert.Equal(1, diagram.TotalHands);
            // With toSort false the cells keep the group order 10, 11. Only the top-pair group has
            // the hit.
            Assert.Equal(new[] {0, 1}, diagram.ListCellDataProxies.Select(x => x.HitedHandsCount));

            // Hands not stored (live ones, without a database id) each count.
            var live = new PlayerStatisticsData();
            var builder = new StatsBuilder(new[] {CompiledFilter.FromFilter(cbet)});
            for (int i = 0; i < 2; i++)
            {
                Hand liveHand = FlopHand();
                // Both hands have IdInDatabase 0 and are otherwise identical. The total of 2 shows
                // that neither is dropped as a repeat.
                liveHand.IdInDatabase = 0;
                liveHand.FindPlayer("Zed").PocketCards = "AcQd".TryParsePocketCards();
                builder.AddHand(liveHand, x => x.Nickname == "Zed" ? live : new PlayerStatisticsData());
            }
            // Stat 2 is the id TwoStreets gives the filter.
            Assert.Equal(2, live.GetGameTypeData(3).GetStatData(2).GetPostlopDiagramDataProxy(cbet, false).TotalHands);
        }

        /// <summary>
        /// "Overpair OR (top pair)": the top pair of the nested card hits.
        /// </summary>
        [Fact]
        public void ANestedHandStrengthCardHits()
        {
            Hand hand = FlopHand();
            hand.FindPlayer("Zed").PocketCards = "AcQd".TryParsePocketCards();
            // Top pair is not an overpair, so only the nested top-pair card, joined by Or, can
            // make the filter hit.
            Filter filter = HandStrength(22, HandValues.Overpair);
            filter.HandStregth.Card.Operators.Add(new HandStrengthCardOperator {Operator = HandStrengthOperators.Or});
            filter.HandStregth.Card.Cards.Add(HandStrength(0, HandValues.TopPair).HandStregth.Card);

            Assert.True(FilterChecker.Check(hand, hand.FindPlayer("Zed"), CompiledFilter.FromFilter(filter), new HandStrengthAnalyzer(hand)).HitCaseOpp.Case);
        }

        [Fact]
        public void AHandWhoseCardsAreUnknownIsInNoHandStrengthGroup()
        {
            // Zed's pocket cards are left unset. The action filter still hits, but no
            // hand-strength group can match.
            Hand hand = FlopHand();
            var filters = new Repository<Filter>();
            filters.ListObjects.Add(HandStrength(20, HandValues.TopPair));
            Workflow.RegisterInstance(filters);
            var groups = new Repository<FilterGroup>();
            groups.ListObjects.Add(new FilterGroup {Id = 11, FilterId = 20});
            Workflow.RegisterInstance(groups);
            Filter cbet = TwoStreets(ActionTypes.Raise, ActionTypes.Bet, false);
            cbet.PostflopGroupsIdsHoldem.Add(11);

            CheckFilterData check = FilterChecker.Check(hand, hand.FindPlayer("Zed"), CompiledFilter.FromFilter(cbet), new HandStrengthAnalyzer(hand));

            Assert.True(check.HitCaseOpp.Hit);
            Assert.Empty(check.HitedGroups);
        }
    }
}
