/*
 * Unit tests for the poker model's value types and helpers: position labels and sets, street
 * conversions, filter actions and their overlap rules, bet-sizing equality, the stats table with
 * its cursor and merged cells, and game-type filters matched against a processed hand. Most tests
 * build their inputs inline. Table and WalkHand are shared fixtures, and VillainRaise prepares an
 * action for overlap checks before it is used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Packages;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class PokerModelTests
    {
        [Theory]
        [InlineData(6, Positions.MP1, "UTG", Positions.BB)]
        [InlineData(6, Positions.MP2, "MP", Positions.MP1)]
        [InlineData(9, Positions.MP1, "MP1", Positions.MP)]
        [InlineData(9, Positions.UTG1, "UTG1", Positions.BB)]
        public void PositionLabelsAndNextHandFollowTheTableSize(int tableSize, Positions pos, string label, Positions next)
        {
            // The same position gets a different label at 6 and at 9 seats; MP1 reads "UTG" at
            // six.
            Assert.Equal(label, pos.ToPosAbbr(tableSize));
            Assert.Equal(next, pos.GetNextPosition(tableSize, false));
            // Without a table size, the label maps back to the same value at either size.
            Assert.Equal(pos, pos.ToPosAbbr().ToPosition());
        }

        [Fact]
        public void PositionSetsAreDescribedAndCompared()
        {
            // Consecutive positions collapse into a dash range and a gap starts a new
            // comma-separated part: UTG through MP1, then CO.
            Assert.Equal("UTG-MP1,CO", (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.CO).GetDescription());
            Assert.Equal("MP2-BTN", (Positions.MP2 | Positions.CO | Positions.BTN).ToStringRepresentation());
            // BTN acts after CO and BB after SB, so each is in position on the other.
            Assert.True(Positions.BTN.IsInPosition(Positions.CO, 6, false));
            Assert.False(Positions.CO.IsInPosition(Positions.BTN, 6, false));
            Assert.True(Positions.BB.IsInPosition(Positions.SB, 6, false));
            // Overlaps works one way: the BTN+CO set covers BTN, but BTN alone does not cover the
            // set.
            Assert.True(PositionExtensions.BtnCo.Overlaps(Positions.BTN));
            Assert.False(Positions.BTN.Overlaps(PositionExtensions.BtnCo));
        }

        [Fact]
        public void StreetsConvertBetweenLabelsNeighboursAndJalriVo()
        {
            Assert.Equal(Streets.Flop, "F".ToStreet());
            Assert.Equal(Streets.River, Streets.Turn.NextStreet());
            Assert.Null(Streets.River.NextStreet());
            Assert.Null(Streets.Preflop.PreviousStreet());
            // The index counts from preflop at 0, so the river is 3.
            Assert.Equal(3, Streets.River.GetStreetIndex());
            Assert.Equal(HandStage.Postflop, Streets.Flop.ToHandStage());
            Assert.Equal(Streets.Turn, JalriVo.Street.Turn.ToStreets());
            Assert.Equal(JalriVo.Street.Flop, Streets.Flop.ToStreet());
            Assert.Throws<ArgumentException>(() => "X".ToStreet());
        }

        static ActionInFilter VillainRaise(double bbLeft, double bbRight)
        {
            // The action is prepared for overlap checks once built; a later change to its
            // parameters needs a new call, as below.
            return ActionInFilter.Build().Villain.Raise.With(ActionParameters.AmountInBBLeft, bbLeft)
                .With(ActionParameters.AmountInBBRight, bbRight).Build().PrepareToOverlapCheking();
        }

        [Fact]
        public void ActionInFilterIsBuiltAndOverlapsTheConditionsItCovers()
        {
            var wide = VillainRaise(2, 10);
            var narrow = VillainRaise(3, 5);

            Assert.Equal(ActionTypes.Raise, wide.Type);
            Assert.True(wide.IsVillainsAction);
            Assert.Equal(10, wide.Pars[ActionParameters.AmountInBBRight]);
            // 2..10 big blinds covers 3..5, and not the other way round.
            Assert.True(wide.Overlaps(narrow));
            Assert.False(narrow.Overlaps(wide));

            // SetPar without a value stores 1, and the action is prepared again after the change.
            narrow.SetPar(ActionParameters.IsFish).PrepareToOverlapCheking();
            Assert.Equal(1, narrow.Pars[ActionParameters.IsFish]);
            Assert.False(wide.Overlaps(narrow));
        }

        [Fact]
        public void ActionInFilterPositionsKeepTheLegacyFieldAndNarrowOverlaps()
        {
            var any = new ActionInFilter(ActionTypes.Call, true).PrepareToOverlapCheking();
            var onButton = new ActionInFilter(ActionTypes.Call, true) { Positions = Positions.BTN }.PrepareToOverlapCheking();

            // An action with no positions set holds every position after preparation and counts as
            // default.
            Assert.Equal(PositionExtensions.AllPositions, any.Positions);
            Assert.True(any.IsDefault());
            Assert.False(onButton.IsDefault());
            Assert.True(any.Overlaps(onButton));
            Assert.False(onButton.Overlaps(any));

            // Setting all positions back does not fill PositionsUpdated.
            onButton.Positions = PositionExtensions.AllPositions;
            Assert.Null(onButton.PositionsUpdated);
        }

        [Fact]
        public void BetSizingOptionsMatchOnTheirValues()
        {
            var option = new BetSizingOption { ActionType = ActionTypes.Bet, HandStage = HandStage.Postflop }.WithAmountRange(0.5, 1).SetInBB();
            var same = new BetSizingOption { ActionType = ActionTypes.Bet, HandStage = HandStage.Postflop }.WithAmountRange(0.5, 1).SetInBB();
            var other = new BetSizingOption { ActionType = ActionTypes.Bet, HandStage = HandStage.Postflop }.WithAmountRange(0.5, 2).SetInBB();

            Assert.True(option.Equals(same));
            Assert.False(option.Equals(other));
            // The key ignores the amount range that Equals compares, so 0.5..1 and 0.5..2 share a
            // key but are not equal.
            Assert.Equal(same.GetKey(), other.GetKey());
        }

        // Captions: row 0 "", "VPIP", "PFR"; column 0 "", "UTG", "BTN"; the rest "99" or empty.
        static StatsTable Table()
        {
            // AddRows with three columns gives 3 × 3 = 9 cells, each taking its text from
            // texts[row, column].
            var table = new StatsTable { ColumnCount = 3, Cells = new List<StatsTableCell>() };
            table.AddRows(3);
            var texts = new[,] { { "", "VPIP", "PFR" }, { "UTG", "", "99" }, { "BTN", "99", "" } };
            foreach (var cell in table.Cells)
                cell.TextContent.Text = texts[cell.Row, cell.Column];
            return table;
        }

        [Fact]
        public void StatsTableCursorWalksByTextAndCoordinates()
        {
            var table = Table();
            var cursor = new StatsTableCursor { Table = table };

            Assert.Equal(9, table.Cells.Count);
            // X is the column and Y the row. The text lookup ignores case, so "vpip" finds (1,0);
            // going down column 1 past the empty row 1 stops at the "99" in row 2.
            cursor.To("vpip").DownTo99();
            Assert.Equal((1, 2), (cursor.X, cursor.Y));
            // From UTG at (0,1), moving right skips the empty (1,1) and stops at the "99" at
            // (2,1); moving to the BTN row keeps column 2, giving (2,2).
            cursor.To(0, 1).RightTo99().ToRowDown("BTN");
            Assert.Equal((2, 2), (cursor.X, cursor.Y));
            // Back to the UTG row in column 2, then one step left to (1,1).
            cursor.ToRowUp("utg").Left();
            Assert.Equal((1, 1), (cursor.X, cursor.Y));
            // No cell says "3bet", so the move throws.
            Assert.Throws<InvalidOperationException>(() => cursor.To("3bet"));
            // GetCell takes the column, then the row.
            Assert.Equal("VPIP", table.GetColumnName(table.GetCell(1, 2)));
            Assert.Equal("BTN", table.GetRowName(table.GetCell(2, 2)));
        }

        [Fact]
        public void StatsTableColumnNameSearchesDownToTheCellsRow()
        {
            var table = Table();
            // A fourth row is added and the header "VPIP" moves from row 0 to row 2 of column 1,
            // so the name is found in a row above the cell and not only in row 0.
            table.AddRows(1);
            table.GetCell(1, 0).TextContent.Text = "";
            table.GetCell(1, 2).TextContent.Text = "VPIP";

            Assert.Equal("VPIP", table.GetColumnName(table.GetCell(1, 3)));
        }

        [Fact]
        public void MergedCellReplacesTheCellsItCovers()
        {
            var table = Table();
            // The 2×2 cell at (1,1) covers four cells, leaving 9 − 4 + 1 = 6.
            table.ReplaceCell(new StatsTableCell { Column = 1, Row = 1, ColumnSpan = 2, RowSpan = 2, Content = new TextCellContent { Text = "All" } });

            Assert.Equal(6, table.Cells.Count);
            Assert.Null(table.GetCell(2, 2));
            Assert.Equal("All", table.GetCell(1, 1).TextContent.Text);
        }

        /// <summary>
        /// Heads-up, blinds 0.5/1 at a 6-max table, the button folds its small blind; a
        /// tournament costs 11 with a rake of 1.
        /// </summary>
        private static Hand WalkHand(bool isTourney, bool isOmaha = false, bool isPotLimit = false)
        {
            // Only two of the six seats are filled, which is inside the 2..10 player and seat
            // ranges that the game-type filters below use.
            var hand = new Hand
            {
                Room = Rooms.PokerStars, HhFormatRoom = Rooms.PokerStars, TableSize = 6, SBAmount = 0.5, BBAmount = 1, IsTourney = isTourney,
                IsOmaha = isOmaha, IsPotLimit = isPotLimit, GameTypeOption = new GameTypeOption(), TournamentInfo = isTourney ? new TournamentInfo {BuyIn = 11, Rake = 1} : null
            };
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Zed", SeatNmb = 1, IsDealer = true, PostedSmallBlindFirst = true, PostedSmallBlindAmount = 0.5, InitialStacksize = 100});
            hand.Players.Add(new PlayerInHand(hand) {Nickname = "Amy", SeatNmb = 2, PostedBigBlindFirst = true, PostedBigBlindAmount = 1, InitialStacksize = 100});
            hand.StreetDatas.Add(new StreetData {Street = Streets.Preflop, Actions = new List<ActionInHand> {new ActionInHand {Nickname = "Zed", Type = ActionTypes.Fold, Street = Streets.Preflop}}});
            return hand.Process(new RegHelper_EveryoneFish());
        }

        [Fact]
        public void GameTypeFilterHitsHandsAndHoldsItsSubtypes()
        {
            // The broad filter takes cash hold'em, no-limit or pot-limit, with 2..10 players and
            // seats and any big blind and ante.
            var filter = new GameType {IsHoldem = true, IsCash = true, IsNoLimitOrPotLimit = true, PlayersInHandRange = new Range(2, 10), TableSizeRange = new Range(2, 10), BBAmountRange = Range.ZeroToInf, AnteRange = Range.ZeroToInf};
            var potLimit = new GameType {IsHoldem = true, IsCash = true, IsPotLimit = true, PlayersInHandRange = new Range(2, 6), TableSizeRange = new Range(6, 6), BBAmountRange = new Range(1, 2), AnteRange = Range.ZeroToInf};

            // A pot-limit cash hand passes; the same hand played as a tournament does not.
            Assert.True(filter.Hits(WalkHand(false, isPotLimit: true)));
            Assert.False(filter.Hits(WalkHand(true)));
            // Every range of the pot-limit type lies inside the broad one's, and pot-limit is
            // among its limits, so it is a subtype and not the reverse.
            Assert.True(potLimit.IsSubtypeOf(filter));
            Assert.False(filter.IsSubtypeOf(potLimit));
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void GameTypeInHandHitsTheHandItIsTakenFrom(bool isTourney, bool isOmaha)
        {
            Hand hand = WalkHand(isTourney, isOmaha);
            // The type is taken from the hand, so it hits that hand and not its copy with cash and
            // tournament swapped.
            GameTypeInHand type = GameTypeInHand.FromHand(hand);

            Assert.True(type.Hits(hand));
            Assert.False(type.Hits(WalkHand(!isTourney, isOmaha)));
        }
    }
}
