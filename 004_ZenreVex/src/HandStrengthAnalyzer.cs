/*
 * Builds per-player bit masks of hand values and board textures for each street of a Hold'em hand,
 * then tests them against hand-strength filters. A filter is a boolean expression over named
 * cells. Each cell's masks are compared bitwise with a player's masks, the cell names in the
 * expression are replaced by True or False, and HandStrengthExpressionHelper evaluates the result.
 * Compare also builds an opponent variant that drops the hand-value bits, while HitCase checks the
 * case alone.
 */
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace ZenreVex
{
    public class HandStrengthAnalyzer
    {
        /// <summary>
        /// Keyed by nickname; holds entries only for players whose cards are known, and none at all
        /// for Omaha hands or hands without a board.
        /// </summary>
        private readonly Dictionary<string, HandHsMask> handMasks;

        /// <summary>
        /// Takes the masks of every player whose cards are known in a Hold'em hand with a board:
        /// his hand values and the board textures of each street the board reaches.
        /// </summary>
        public HandStrengthAnalyzer(Hand hand)
        {
            handMasks = new Dictionary<string, HandHsMask>();
            if (hand.IsOmaha || string.IsNullOrEmpty(hand.Board))
            {
                return;
            }

            var board = new Board(hand.Board);
            foreach (PlayerInHand player in hand.Players.Where(x => x.IsCardsKnown))
            {
                // A street the board does not reach gets a zero board mask, which fails any filter
                // cell that restricts that street.
                handMasks[player.Nickname] = new HandHsMask
                {
                    FlopHandValueMask = GetHandValueMask(Streets.Flop, player, board, false),
                    TurnHandValueMask = GetHandValueMask(Streets.Turn, player, board, false),
                    RiverHandValueMask = GetHandValueMask(Streets.River, player, board, false),
                    FlopBoardMask = board.IsEmptyOnStreet(Streets.Flop) ? default(FlopBoard) : BoardToMaskConverter.GetFlopMask(board),
                    TurnBoardMask = board.IsEmptyOnStreet(Streets.Turn) ? default(TurnBoard) : BoardToMaskConverter.GetTurnMask(board),
                    RiverBoardMask = board.IsEmptyOnStreet(Streets.River) ? default(RiverBoard) : BoardToMaskConverter.GetRiverMask(board),
                };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CaseOpp CheckHandForFilter(HandStrengthProxy hsProxy, string nickname)
        {
            return Compare(hsProxy, handMasks[nickname]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HitsCase(HandStrengthProxy hsProxy, string nickname)
        {
            HandHsMask handHsMask;
            if (!handMasks.TryGetValue(nickname, out handHsMask))
            {
                // With no mask for this player (his cards unknown) only an empty expression,
                // which places no restriction, hits.
                return string.IsNullOrEmpty(hsProxy.Exression);
            }

            return HitCase(hsProxy, handMasks[nickname]);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ZenreVex.Model.HandValues GetHandValueMask(Streets streets, PlayerInHand hero, Board board, bool withBoard)
        {
            return hero.IsCardsKnown ? HandValueEvaluator.GetHandValueMask(hero.PocketCards.Cards, board, streets, withBoard) : default(ZenreVex.Model.HandValues);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CaseOpp Compare(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            string caseExpression = hsProxy.Exression;
            string oppExpression = caseExpression;
            foreach (KeyValuePair<string, HandStrengthCardCell> item in hsProxy.Cells)
            {
                CaseOpp caseOpp = Compare(item.Value, handMask);
                // Each key is replaced whole, so c1 is not replaced inside c10.
                string key = @"\b" + Regex.Escape(item.Key) + @"\b";
                caseExpression = Regex.Replace(caseExpression, key, caseOpp.Case.ToString());
                // For a cell that needs a board hit, a negated reference whose Opp is true becomes
                // False in the opp copy, so the negation still excludes the player. Elsewhere the
                // later rewrite of !True to True lets negated cells pass. E.g. with c1 (Case
                // False, Opp True) and c2 (Opp True), c1 && !c2 gives True && False when c2 needs
                // a board hit and True && True otherwise.
                if (item.Value.RequiresBoardHit && Regex.IsMatch(oppExpression, "!" + key) && caseOpp.Opp)
                {
                    oppExpression = Regex.Replace(oppExpression, "!" + key, "False");
                }
                else
                {
                    oppExpression = Regex.Replace(oppExpression, key, caseOpp.Opp.ToString());
                }
            }
            // Runs only after all cells are substituted; it turns every negated True into True,
            // while !False remains.
            oppExpression = oppExpression.Replace("!True", "True");
            bool isCase = HandStrengthExpressionHelper.Evaluate(caseExpression);
            bool isOpp = isCase || HandStrengthExpressionHelper.Evaluate(oppExpression);
            return new CaseOpp { Case = isCase, Opp = isOpp };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitCase(HandStrengthProxy hsProxy, HandHsMask handMask)
        {
            // An empty expression always hits; a single-cell expression skips substitution and
            // parsing.
            string expression = hsProxy.Exression;
            if (string.IsNullOrEmpty(expression))
            {
                return true;
            }

            if (hsProxy.IsSingleCellExpression)
            {
                return HitCase(hsProxy.Cells.First().Value, handMask);
            }

            foreach (KeyValuePair<string, HandStrengthCardCell> cell in hsProxy.Cells)
            {
                bool hits = HitCase(cell.Value, handMask);
                // Each key is replaced whole, so c1 is not replaced inside c10.
                expression = Regex.Replace(expression, @"\b" + Regex.Escape(cell.Key) + @"\b", hits.ToString());
            }

            return HandStrengthExpressionHelper.Evaluate(expression);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitCase(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // A zero filter mask on a street places no condition; otherwise at least one bit must
            // overlap, e.g. filter 0b0110 passes against hand 0b0100 and fails against 0b1000.
            if (filterCellMask.FlopHandValueMask != 0 && (handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) == 0)
            {
                return false;
            }

            if (filterCellMask.TurnHandValueMask != 0 && (handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) == 0)
            {
                return false;
            }

            if (filterCellMask.RiverHandValueMask != 0 && (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) == 0)
            {
                return false;
            }

            return CompareBoard(filterCellMask, handMask);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CaseOpp Compare(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // Computes the same test as HitCase for one cell.
            bool case2 = (filterCellMask.FlopHandValueMask == 0 || (handMask.FlopHandValueMask & filterCellMask.FlopHandValueMask) != 0)
                && (filterCellMask.TurnHandValueMask == 0 || (handMask.TurnHandValueMask & filterCellMask.TurnHandValueMask) != 0)
                && (filterCellMask.RiverHandValueMask == 0 || (handMask.RiverHandValueMask & filterCellMask.RiverHandValueMask) != 0)
                && CompareBoard(filterCellMask, handMask);

            // Opp ignores the hand-value bits and needs only the board to match, provided the cell
            // has no hand-value restriction or the player has a nonzero flop hand-value mask.
            CaseOpp result = new CaseOpp
            {
                Case = case2,
                Opp = (case2 || ((filterCellMask.FlopHandValueMask == 0 && filterCellMask.TurnHandValueMask == 0 && filterCellMask.RiverHandValueMask == 0 || handMask.FlopHandValueMask != 0) && CompareBoard(filterCellMask, handMask)))
            };
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CompareBoard(HandStrengthCardCell filterCellMask, HandHsMask handMask)
        {
            // Flop and turn follow the same rule as the hand-value checks. The river check returns
            // true early on overlap and otherwise is true only when the filter leaves the river
            // open.
            if ((handMask.FlopBoardMask & filterCellMask.FlopBoardMask) == 0 && filterCellMask.FlopBoardMask != 0)
            {
                return false;
            }

            if ((handMask.TurnBoardMask & filterCellMask.TurnBoardMask) == 0 && filterCellMask.TurnBoardMask != 0)
            {
                return false;
            }

            if ((handMask.RiverBoardMask & filterCellMask.RiverBoardMask) != 0)
            {
                return true;
            }

            return filterCellMask.RiverBoardMask == 0;
        }
    }
}
