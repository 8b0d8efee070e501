/*
 * Checks the card parsing and the hand analysis on fixed cards, each test with literal expected
 * values. Parsing covers cards, pocket cards, cell numbers and preflop ranges. Board textures are
 * checked as flop and turn bit masks, and the draws are found for a hero's hand on a board. A
 * hand-strength expression is evaluated against cells keyed by name. ToBoard turns a card string
 * into a Board. Every test builds its inputs itself, so the tests share no state.
 */
using System.Linq;
using Xunit;
using ZenreVex;
using ZenreVex.Model;
using ZenreVex.Omaha;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class CardsTests
    {
        /// <summary>
        /// ReadCards splits a string such as "Kh9h8c" into cards, whose order the Board keeps.
        /// </summary>
        private static Board ToBoard(string cards) => new Board(cards.ReadCards());

        [Fact]
        public void CardsAndPocketCards_ParseAndPrint()
        {
            var pocketCards = PocketCardsHoldem.TryParse("JsAh");
            // Printing puts the higher card first, so "JsAh" comes back as "AhJs". The hand falls
            // in the offsuit AJo cell, which is number 39.
            Assert.Equal("AhJs AJo 39", $"{pocketCards} {pocketCards.AbbreviationAJo} {pocketCards.GetPreflopCellNmb()}");
            Assert.True(Card.TryParse("Td", out var card) && card.Rank == 10 && card.Suit == Suits.Diamonds);
            Assert.Equal("AhKd9c2h", PocketCardsOmaha.FromCardsString("2h Ah Kd 9c").ToString());
            // The expected cell numbers are AKs 1, AKo 13, AA 0 and 22 168, the last of the 169
            // cells used below.
            Assert.Equal(new[] { 1, 13, 0, 168 }, new[] { "AsKs", "AsKd", "AsAd", "2c2d" }.Select(x => PocketCardsHoldem.TryParse(x).GetPreflopCellNmb()));
        }

        [Theory]
        [InlineData("Ax")]
        [InlineData("1h")]
        [InlineData("Ahh")]
        public void InvalidCard_IsRefused(string text)
        {
            Assert.Null(Card.TryParse(text));
            Assert.False(Card.TryParse(text, out _));
            // A Kd is put after the first two characters, so "Ax" becomes "AxKd", "1h" becomes
            // "1hKd" and "Ahh" becomes "AhKdh". Each pocket string holds a bad card or has one
            // character too many, so each must give null.
            Assert.Null(PocketCardsHoldem.TryParse(text.Substring(0, 2) + "Kd" + text.Substring(2)));
        }

        [Fact]
        public void PreflopRange_CellsAndTheirHandsAgree()
        {
            // The Select/Where keeps the indices of the cells set to true, which must be AA 0, AKs
            // 1 and 72o 163. The trailing comma adds no cell.
            Assert.Equal(new[] { 0, 1, 163 }, PreflopRangeHelper.ParsePreflopRange("AA,AKs,72o,").Select((x, i) => x ? i : -1).Where(i => i >= 0));
            // For each of the 169 cells, every hand listed for the cell must parse back to that
            // same cell number.
            for (int cell = 0; cell < 169; cell++)
                Assert.All(PreflopRangeHelper.GetPossibleStartingHands(cell), hand => Assert.Equal(cell, PocketCardsHoldem.TryParse(hand).GetPreflopCellNmb()));
        }

        [Fact]
        public void BoardTexture_FlopAndTurnMasks()
        {
            // On Kh9h8c the two hearts give ExactlyTwoCardsOfOneSuit, and 9 and 8 give
            // AnyTwoCardsAreConnected.
            Assert.Equal(FlopBoard.HighCardK | FlopBoard.SecondCard9 | FlopBoard.ThirdCard8 | FlopBoard.ExactlyTwoCardsOfOneSuit
                         | FlopBoard.AnyTwoCardsAreConnected, BoardToMaskConverter.GetFlopMask(ToBoard("Kh9h8c")));
            // On 5h5d4hKh the king turn is an over card and the third heart; xxyz is the rank
            // pattern this pair-and-two board is expected to give.
            Assert.Equal(TurnBoard.xxyz | TurnBoard.TurnCardK | TurnBoard.TurnIsAnOverCard | TurnBoard.HighCardK | TurnBoard.SecondCard72
                         | TurnBoard.TurnIsTheThirdCardOfSuit | TurnBoard.AtLeast2CardsWith1Gap, BoardToMaskConverter.GetTurnMask(ToBoard("5h5d4hKh")));
            // A three-card board has no turn, so its turn mask is empty.
            Assert.Equal(0, (long)BoardToMaskConverter.GetTurnMask(ToBoard("5h5d4h")));
        }

        [Theory]
        [InlineData("9h6h", "Ah2h7c", true, false, false, false)]
        [InlineData("9c8d", "7s6h2c", false, true, false, false)]
        [InlineData("9c8d", "Ts6h2c", false, false, true, false)]
        [InlineData("AhKd", "2s3c4h", false, false, true, false)]
        [InlineData("AsKs", "Qs7h2c", false, false, false, true)]
        [InlineData("Ad4c", "Kh7s2d", false, false, false, false)]
        public void Draws_AreFound(string hero, string board, bool flushDraw, bool straightDraw, bool gutshot, bool backdoor)
        {
            var result = new DrawEvaluate_Holdem(hero.ReadCards(), board.ReadCards()).Evaluate();
            // The four flags are compared as one array, so a case fails when any flag is wrong.
            // For example, AhKd on 2s3c4h needs a 5 for a straight and counts only as a gutshot.
            Assert.Equal(new[] { flushDraw, straightDraw, gutshot, backdoor }, new[] { result.FlushDraw, result.StraightDraw, result.Gutshot, result.Backdoor });
        }

        /// <summary>
        /// "A pair on an ace-high flop, but not the middle pair": top pair hits, queens miss.
        /// </summary>
        [Theory]
        [InlineData("AhKd", true)]
        [InlineData("QcQd", false)]
        public void HandStrength_HandOnBoardMeetsExpression(string hero, bool hits)
        {
            Board board = ToBoard("Ac7s2d");
            // The hero's mask gets the hand value from HandValueEvaluator and the board mask from
            // BoardToMaskConverter, the same calls the cells' masks are compared with.
            var mask = new HandHsMask { FlopHandValueMask = HandValueEvaluator.GetHandValueMask(hero.ReadCards(), board, Streets.Flop, true), FlopBoardMask = BoardToMaskConverter.GetFlopMask(board) };
            // The property name Exression is the one the proxy declares. The expression refers to
            // the cells by their keys c1 and c2, which the next two lines set.
            var proxy = new HandStrengthProxy { Exression = "c1 && !c2" };
            // c1 needs top or middle pair on an ace-high flop, and c2 needs middle pair. AhKd has
            // top pair, so c1 is true, c2 is false and the expression is true. For QcQd the test
            // expects the expression to be false.
            proxy.Cells["c1"] = new HandStrengthCardCell { FlopHandValueMask = HandValues.TopPair | HandValues.MiddlePair, FlopBoardMask = FlopBoard.HighCardA };
            proxy.Cells["c2"] = new HandStrengthCardCell { FlopHandValueMask = HandValues.MiddlePair };

            // HitCase and Compare(...).Case must agree on every case.
            Assert.Equal(hits, HandStrengthAnalyzer.HitCase(proxy, mask));
            Assert.Equal(hits, HandStrengthAnalyzer.Compare(proxy, mask).Case);
        }
    }
}
