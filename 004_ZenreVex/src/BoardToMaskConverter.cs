/*
 * Turns a Board's cards and texture properties into one bit-flag mask per street: flop, turn and
 * river. Each static method returns zero when its street has no cards. Otherwise it ORs together
 * one rank-bucket flag for each card slot it reads, plus flags for pairing patterns, suits and
 * connectedness. Those extra flags come from properties the Board has already computed. The
 * methods share no state, so they can be called in any order, and each reads only the board passed
 * to it.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex
{
  /// <summary>
  /// Holds no fields; the constructor does nothing and all work is done by the static methods.
  /// </summary>
  public class BoardToMaskConverter
  {
    public BoardToMaskConverter()
    {
    }

    #region methods

    /// <summary>
    /// Builds the flop mask from the flop's high, second and third card ranks, its pairing, its
    /// suit spread and the two rank gaps between its cards.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static FlopBoard GetFlopMask(Board board)
    {
      // Zero means no flags are set, and no later flop property is read for an empty flop.
      if (board.IsEmptyOnStreet(Streets.Flop))
        return 0;

      FlopBoard flopBoard = 0;

      // Ranks 14 down to 8 each get their own flag, and any other rank shares HighCard72; for
      // example a Q-7-3 flop sets HighCardQ.
      switch (board.FlopHighCard.Rank)
      {
        case 14:
          flopBoard |= FlopBoard.HighCardA;
          break;
        case 13:
          flopBoard |= FlopBoard.HighCardK;
          break;
        case 12:
          flopBoard |= FlopBoard.HighCardQ;
          break;
        case 11:
          flopBoard |= FlopBoard.HighCardJ;
          break;
        case 10:
          flopBoard |= FlopBoard.HighCardT;
          break;
        case 9:
          flopBoard |= FlopBoard.HighCard9;
          break;
        case 8:
          flopBoard |= FlopBoard.HighCard8;
          break;
        default:
          flopBoard |= FlopBoard.HighCard72;
          break;
      }

      // A null second or third card leaves that slot's flag unset. The second-card switch lists 13
      // down to 8 and the third-card switch lists 12 down to 8; any unlisted rank falls to the
      // slot's 72 flag.
      if (board.FlopSecondCard != null)
      {
        switch (board.FlopSecondCard.Rank)
        {
          case 13:
            flopBoard |= FlopBoard.SecondCardK;
            break;
          case 12:
            flopBoard |= FlopBoard.SecondCardQ;
            break;
          case 11:
            flopBoard |= FlopBoard.SecondCardJ;
            break;
          case 10:
            flopBoard |= FlopBoard.SecondCardT;
            break;
          case 9:
            flopBoard |= FlopBoard.SecondCard9;
            break;
          case 8:
            flopBoard |= FlopBoard.SecondCard8;
            break;
          default:
            flopBoard |= FlopBoard.SecondCard72;
            break;
        }
      }

      if (board.FlopThirdCard != null)
      {
        switch (board.FlopThirdCard.Rank)
        {
          case 12:
            flopBoard |= FlopBoard.ThirdCardQ;
            break;
          case 11:
            flopBoard |= FlopBoard.ThirdCardJ;
            break;
          case 10:
            flopBoard |= FlopBoard.ThirdCardT;
            break;
          case 9:
            flopBoard |= FlopBoard.ThirdCard9;
            break;
          case 8:
            flopBoard |= FlopBoard.ThirdCard8;
            break;
          default:
            flopBoard |= FlopBoard.ThirdCard72;
            break;
        }
      }

      // Trips are tested first, so a three-of-a-kind flop never also gets a paired flag. For a
      // pair, the outputs are compared: 5-5-K gives pairCard 5 below kicker 13, which sets
      // BoardPairedBelowThirdCard.
      if (board.IsFlopXXX)
      {
        flopBoard |= FlopBoard.ThreeOnBoard;
      }
      else if (board.IsFlopPaired(out var pairCard, out var kickerCard))
      {
        if (pairCard < kickerCard)
          flopBoard |= FlopBoard.BoardPairedBelowThirdCard;
        else
          flopBoard |= FlopBoard.BoardPairedAboveThirdCard;
      }

      // The else-if chain sets exactly one of the three suit flags on every non-empty flop.
      if (board.IsFlop3f)
        flopBoard |= FlopBoard.AllThreeCardsOfOneSuit;
      else if (board.IsFlop2f)
        flopBoard |= FlopBoard.ExactlyTwoCardsOfOneSuit;
      else
        flopBoard |= FlopBoard.AllThreeCardsOfDifferrentSuit;

      int gapFlop = board.GapFlop1;
      int gapFlop2 = board.GapFlop2;
      // When both gaps are zero, no connectedness flag is added and the mask is returned at this
      // point.
      if (gapFlop == 0 && gapFlop2 == 0)
        return flopBoard;

      // The gap flags below are not exclusive. Gaps 1 and 1 set AllThreeCardsInARow and
      // AnyTwoCardsAreConnected. Gaps 1 and 2 set CardsAreInARow1Gap, AnyTwoCardsAreConnected and
      // TwoCardsAreGapped.
      if (gapFlop == 1 && gapFlop2 == 1)
        flopBoard |= FlopBoard.AllThreeCardsInARow;

      if (gapFlop == 1 && gapFlop2 == 2 || gapFlop == 2 && gapFlop2 == 1)
        flopBoard |= FlopBoard.CardsAreInARow1Gap;

      // Gaps 2 and 2 count as a two-gap run, the same as 1 and 3 in either order.
      if (gapFlop == 1 && gapFlop2 == 3 || gapFlop == 3 && gapFlop2 == 1 || gapFlop == 2 && gapFlop2 == 2)
        flopBoard |= FlopBoard.CardsAreInARow2Gap;

      if (gapFlop == 1 || gapFlop2 == 1)
        flopBoard |= FlopBoard.AnyTwoCardsAreConnected;

      if (gapFlop == 2 || gapFlop2 == 2)
        flopBoard |= FlopBoard.TwoCardsAreGapped;

      return flopBoard;
    }

    /// <summary>
    /// Builds the turn mask from the four-card pairing pattern, the turn card, the new high and
    /// second cards, and the suit and straight texture.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static TurnBoard GetTurnMask(Board board)
    {
      if (board.IsEmptyOnStreet(Streets.Turn))
        return 0;

      TurnBoard turnBoard = 0;

      // At most one pairing-pattern flag is set, and a board matching none of the four patterns
      // gets none.
      if (board.IsTurnXXYZ)
        turnBoard |= TurnBoard.xxyz;
      else if (board.IsTurnXXYY)
        turnBoard |= TurnBoard.xxyy;
      else if (board.IsTurnXXXY)
        turnBoard |= TurnBoard.xxxy;
      else if (board.IsTurnXXXX)
        turnBoard |= TurnBoard.xxxx;

      // The turn card is bucketed the same way as the flop high card: 14 to 8 each get their own
      // flag, and every other rank gets TurnCard72.
      switch (board.TurnCard.Rank)
      {
        case 14:
          turnBoard |= TurnBoard.TurnCardA;
          break;
        case 13:
          turnBoard |= TurnBoard.TurnCardK;
          break;
        case 12:
          turnBoard |= TurnBoard.TurnCardQ;
          break;
        case 11:
          turnBoard |= TurnBoard.TurnCardJ;
          break;
        case 10:
          turnBoard |= TurnBoard.TurnCardT;
          break;
        case 9:
          turnBoard |= TurnBoard.TurnCard9;
          break;
        case 8:
          turnBoard |= TurnBoard.TurnCard8;
          break;
        default:
          turnBoard |= TurnBoard.TurnCard72;
          break;
      }

      if (board.IsTurnOverCard)
        turnBoard |= TurnBoard.TurnIsAnOverCard;

      // The high card here is taken over the whole turn board, so it can differ from the flop high
      // card when the turn is an overcard.
      switch (board.TurnHighCard.Rank)
      {
        case 14:
          turnBoard |= TurnBoard.HighCardA;
          break;
        case 13:
          turnBoard |= TurnBoard.HighCardK;
          break;
        case 12:
          turnBoard |= TurnBoard.HighCardQ;
          break;
        case 11:
          turnBoard |= TurnBoard.HighCardJ;
          break;
        case 10:
          turnBoard |= TurnBoard.HighCardT;
          break;
        case 9:
          turnBoard |= TurnBoard.HighCard9;
          break;
        case 8:
          turnBoard |= TurnBoard.HighCard8;
          break;
        default:
          turnBoard |= TurnBoard.HighCard72;
          break;
      }

      // Only the second card is null-checked here; the turn card and the turn high card are read
      // directly.
      if (board.TurnSecondCard != null)
        switch (board.TurnSecondCard.Rank)
        {
          case 13:
            turnBoard |= TurnBoard.SecondCardK;
            break;
          case 12:
            turnBoard |= TurnBoard.SecondCardQ;
            break;
          case 11:
            turnBoard |= TurnBoard.SecondCardJ;
            break;
          case 10:
            turnBoard |= TurnBoard.SecondCardT;
            break;
          case 9:
            turnBoard |= TurnBoard.SecondCard9;
            break;
          case 8:
            turnBoard |= TurnBoard.SecondCard8;
            break;
          default:
            turnBoard |= TurnBoard.SecondCard72;
            break;
        }

      // At most one suit flag is set. TurnIsTheThirdCardOfSuit requires a two-suited flop, and a
      // board matching none of the three conditions gets no suit flag.
      if (board.IsTurnBoard4f)
        turnBoard |= TurnBoard.AllFourCardsOfOneSuit;
      else if (board.IsFlop2f && board.IsTurnBoard3f)
        turnBoard |= TurnBoard.TurnIsTheThirdCardOfSuit;
      else if (board.IsTurnBoardRainbow)
        turnBoard |= TurnBoard.FourDifferentSuitOnBoard;

      if (board.IsTurnBoard4s)
        turnBoard |= TurnBoard.AllFourCardsInRow;

      // The flag is set when the smallest non-zero gap is 1 or 2. It is also set when all four
      // cards are distinct ranks from A, 5, 4, 3, 2, so A-5-4-2 qualifies even without the gap
      // test.
      if (board.MinNonZeroGapTurn != 0 && board.MinNonZeroGapTurn <= 2
          || board.TurnBoardCards.All(x => x.Rank == 14 || x.Rank == 5 || x.Rank == 4 || x.Rank == 3 || x.Rank == 2)
             && ListExtensions.IsDistinct(board.TurnBoardCards.Select(x => x.Rank).ToList()))
        turnBoard |= TurnBoard.AtLeast2CardsWith1Gap;

      if (board.IsTurnBoardInARowWith1Gap)
        turnBoard |= TurnBoard.AllFourCardsInRowWithGap;

      return turnBoard;
    }

    /// <summary>
    /// Builds the river mask from the five-card pairing pattern, the river card, the high and
    /// second cards, and the flush and straight flags.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static RiverBoard GetRiverMask(Board board)
    {
      if (board.IsEmptyOnStreet(Streets.River))
        return 0;

      RiverBoard riverBoard = 0;

      // The pairing patterns are tested in this order, and only the first match is recorded.
      if (board.IsRiverXXYYZ)
        riverBoard |= RiverBoard.xxyyz;
      else if (board.IsRiverXXXYZ)
        riverBoard |= RiverBoard.xxxyz;
      else if (board.IsRiverXXXYY)
        riverBoard |= RiverBoard.xxxyy;
      else if (board.IsRiverXXXXY)
        riverBoard |= RiverBoard.xxxxy;

      if (board.IsRiverOvercard)
        riverBoard |= RiverBoard.RiverIsOvercard;

      // Ranks 14 down to 8 get their own river-card flag, and every other rank gets RiverCard72.
      switch (board.RiverCard.Rank)
      {
        case 14:
          riverBoard |= RiverBoard.RiverCardA;
          break;
        case 13:
          riverBoard |= RiverBoard.RiverCardK;
          break;
        case 12:
          riverBoard |= RiverBoard.RiverCardQ;
          break;
        case 11:
          riverBoard |= RiverBoard.RiverCardJ;
          break;
        case 10:
          riverBoard |= RiverBoard.RiverCardT;
          break;
        case 9:
          riverBoard |= RiverBoard.RiverCard9;
          break;
        case 8:
          riverBoard |= RiverBoard.RiverCard8;
          break;
        default:
          riverBoard |= RiverBoard.RiverCard72;
          break;
      }

      switch (board.RiverHighCard.Rank)
      {
        case 14:
          riverBoard |= RiverBoard.HighCardA;
          break;
        case 13:
          riverBoard |= RiverBoard.HighCardK;
          break;
        case 12:
          riverBoard |= RiverBoard.HighCardQ;
          break;
        case 11:
          riverBoard |= RiverBoard.HighCardJ;
          break;
        case 10:
          riverBoard |= RiverBoard.HighCardT;
          break;
        case 9:
          riverBoard |= RiverBoard.HighCard9;
          break;
        case 8:
          riverBoard |= RiverBoard.HighCard8;
          break;
        default:
          riverBoard |= RiverBoard.HighCard72;
          break;
      }

      switch (board.RiverSecondCard.Rank)
      {
        case 13:
          riverBoard |= RiverBoard.SecondCardK;
          break;
        case 12:
          riverBoard |= RiverBoard.SecondCardQ;
          break;
        case 11:
          riverBoard |= RiverBoard.SecondCardJ;
          break;
        case 10:
          riverBoard |= RiverBoard.SecondCardT;
          break;
        case 9:
          riverBoard |= RiverBoard.SecondCard9;
          break;
        case 8:
          riverBoard |= RiverBoard.SecondCard8;
          break;
        default:
          riverBoard |= RiverBoard.SecondCard72;
          break;
      }

      // The five-flush and four-flush checks are separate ifs, not else-if, so each flag depends
      // only on its own board property.
      if (board.IsRiverBoard5f)
        riverBoard |= RiverBoard.FiveFlushCardOnBoard;

      if (board.IsRiverBoard4f)
        riverBoard |= RiverBoard.FourFlushCardsOnBoard;

      // The flag marks the river bringing the third card of a suit: two suited cards by the flop
      // or turn, fewer than three on the turn board, and three on the river board.
      if ((board.IsFlop2f || board.IsTurn2f) && (!board.IsTurnBoard3f && board.IsRiverBoard3f))
        riverBoard |= RiverBoard.ThirdCardToFlush;

      // The straight flags are independent ifs and can appear together when the board properties
      // allow it.
      if (board.IsRiver5s)
        riverBoard |= RiverBoard.StraightOnBoard;

      if (board.IsRiverBoardInARowWith1Gap)
        riverBoard |= RiverBoard.FourCardInRowWith1Gap;

      if (board.IsRiverBoard4s)
        riverBoard |= RiverBoard.FourCardsInARow;

      return riverBoard;
    }

    #endregion methods
  }
}
