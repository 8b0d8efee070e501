using System.Collections.Generic;
using Xunit;
using ZenreVex;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class StatisticsTests
    {
        private static ActionInHand Act(string nickname, ActionTypes type, double amount = 0)
        {
            return new ActionInHand {Nickname = nickname, Type = type, Amount = amount};
        }

        /// <summary>
        /// Three-handed preflop, blinds 0.5/1: Zed on the button, Bob small blind, Amy big blind.
        /// </summary>
        private static Hand PreflopHand(int number, string winner, double pot, params ActionInHand[] actions)
        {
            var hand = new Hand
            {
                Room = Rooms.PokerStars, HhFormatRoom = Rooms.PokerStars, GameNumber = number, TableSize = 6,
                SBAmount = 0.5, BBAmount = 1, GameTypeOption = new GameTypeOption {Id = 3}
            };
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Zed", SeatNmb = 1, IsDealer = true, InitialStacksize = 100});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Bob", SeatNmb = 2, PostedSmallBlindFirst = true, PostedSmallBlindAmount = 0.5, InitialStacksize = 100});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Amy", SeatNmb = 3, PostedBigBlindFirst = true, PostedBigBlindAmount = 1, InitialStacksize = 100});
            foreach (ActionInHand x in actions)
                x.Street = Streets.Preflop;
            hand.StreetDatas.Add(new StreetData {Street = Streets.Preflop, Actions = new List<ActionInHand>(actions)});
            hand.FindPlayer(winner).PotWonAtSd = pot;
            return hand.Process(new RegHelper_EveryoneFish());
        }

        /// <summary>
        /// Raise first in: the player raises while no one has raised before him.
        /// </summary>
        private static CompiledFilter RaiseFirstIn()
        {
            var row = new ActionInFilterRow();
            row.Actions.Add(new ActionInFilter(ActionTypes.Raise, true).SetPar(ActionParameters.IsFirstRaiseOnStreetPossible));
            return CompiledFilter.Create(new Filter {Id = 1, Name = "RFI"},
                new[] {new KeyValuePair<Streets, List<ActionInFilterRow>>(Streets.Preflop, new List<ActionInFilterRow> {row})});
        }

        [Fact]
        public void HandsGiveThePlayersTheCasesAndOpportunitiesOfAPreflopStat()
        {
            var psds = new Dictionary<string, PlayerStatisticsData>();
            var builder = new StatsBuilder(new[] {RaiseFirstIn()});
            PlayerStatisticsData GetPsd(NicknameRoom player) =>
                psds.TryGetValue(player.Nickname, out var psd) ? psd : psds[player.Nickname] = new PlayerStatisticsData {Player = player};

            // Zed raises first and takes the blinds; Bob raises first; Zed limps, Bob folds, Amy
            // checks; everyone folds to Amy.
            builder.AddHand(PreflopHand(1, "Zed", 2.5, Act("Zed", ActionTypes.Raise, 3), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Fold)), GetPsd);
            builder.AddHand(PreflopHand(2, "Bob", 2, Act("Zed", ActionTypes.Fold), Act("Bob", ActionTypes.Raise, 3), Act("Amy", ActionTypes.Fold)), GetPsd);
            builder.AddHand(PreflopHand(3, "Amy", 2.5, Act("Zed", ActionTypes.Call, 1), Act("Bob", ActionTypes.Fold), Act("Amy", ActionTypes.Check)), GetPsd);
            builder.AddHand(PreflopHand(4, "Amy", 1.5, Act("Zed", ActionTypes.Fold), Act("Bob", ActionTypes.Fold)), GetPsd);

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
    }
}
