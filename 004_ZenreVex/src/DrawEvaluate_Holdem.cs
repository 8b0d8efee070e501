/*
 * Flags flush and straight draws for two hole cards against a flop or turn board. Evaluate sets
 * the flush flags from suit counts. It then skips paired ranks and builds four-rank sets: board
 * pairs with both hole ranks, and board triples with one unpaired hole rank. EvaluateStraightDraw
 * scores each set through GetStraightOuts and retries any ace as rank 1. Two gutshots that need
 * different ranks are reported as a straight draw.
 */
using Common;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
    public class DrawEvaluate_Holdem : IDrawEvaluate
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawEvaluate_Holdem(List<Card> heroCards, List<Card> boardCards)
        {
            this.heroCards = heroCards;
            this.boardCards = boardCards;
        }

        /// <summary>
        /// A board of five or more cards has no card to come, so the result stays empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DrawEvaluationResult Evaluate()
        {
            DrawEvaluationResult drawEvaluationResult = new DrawEvaluationResult();
            if (boardCards.Count >= 5)
            {
                return drawEvaluationResult;
            }

            string boardSuits = boardCards.GetSuitStr();
            string heroSuits = heroCards.GetSuitStr();
            // Suited hole cards make a flush draw with two board cards of their suit and a
            // backdoor with one; other counts set neither. The ace flag only asks whether a hole
            // card is an ace.
            if (heroCards.IsSuit())
            {
                switch (boardSuits.CountOf(heroSuits.First()))
                {
                    case 2:
                        drawEvaluationResult.FlushDraw = true;
                        break;
                    case 1:
                        drawEvaluationResult.Backdoor = true;
                        break;
                }

                drawEvaluationResult.AhighInFDro = heroCards.SingleOrDefault(c => c.Rank == 14) != null;
            }
            else
            {
                // Offsuit hole cards need three board cards of one hole card's suit, and the ace
                // flag needs the ace to be of that suit.
                for (int i = 0; i < heroSuits.Length; i++)
                {
                    char heroSuit = heroSuits[i];
                    if (boardSuits.CountOf(heroSuit) == 3)
                    {
                        drawEvaluationResult.FlushDraw = true;
                        drawEvaluationResult.AhighInFDro = heroCards.SingleOrDefault(c => c.Rank == 14 && c.Suit.ToAbbreviation().Equals(heroSuit.ToString())) != null;
                    }
                }
            }

            List<int> values = heroCards.Select(card => card.Rank).ToList();
            List<int> board = boardCards.Select(card => card.Rank).ToList();
            // Holds the distinct ranks shared by hole cards and board, e.g. K-7 on K-9-2 gives
            // [13].
            List<int> intersection = board.Intersect(values).ToList();
            // When both hole ranks are on the board, or a pocket pair matches one, the search ends
            // with only the flush flags.
            if (intersection.Count >= 2)
            {
                return drawEvaluationResult;
            }

            if (heroCards.IsPair() && intersection.Count == 1)
            {
                return drawEvaluationResult;
            }

            if (intersection.Count == 0)
            {
                int gutShotOutCount = 0;
                // Each pair of board ranks is joined with both hole ranks; a pocket pair collapses
                // to three ranks, which GetStraightOuts rejects. gutShotOutCount keeps the first
                // gutshot's missing rank, and a later gutshot needing another rank returns
                // StraightDraw: 9-8 on 5-6-Q-J needs 7 from 5-6-8-9 and 10 from 8-9-J-Q.
                foreach (int[] boardPair in board.GetCombo2())
                {
                    DrawEvaluationResult pairResult = EvaluateStraightDraw(boardPair.Union(values).ToList());
                    if (pairResult.StraightDraw)
                    {
                        drawEvaluationResult.StraightDraw = true;
                        drawEvaluationResult.Gutshot = false;
                        return drawEvaluationResult;
                    }

                    if (!pairResult.Gutshot)
                    {
                        continue;
                    }

                    if (gutShotOutCount != 0 && gutShotOutCount != pairResult.GutshotOut)
                    {
                        drawEvaluationResult.StraightDraw = true;
                        return drawEvaluationResult;
                    }

                    gutShotOutCount = pairResult.GutshotOut;
                }

                if (gutShotOutCount != 0)
                {
                    drawEvaluationResult.Gutshot = true;
                }
            }

            // Each hole rank not on the board joins every three board ranks. An open-ended set
            // flags StraightDraw without returning. gutShoutOut is shared across both hole ranks,
            // so gutshots from separate hole cards that need different ranks also count as a
            // straight draw.
            int gutShoutOut = 0;
            foreach (int heroRank in values.Where(x => !intersection.Contains(x)))
            {
                foreach (int[] boardTriple in board.GetCombo3())
                {
                    DrawEvaluationResult tripleResult = EvaluateStraightDraw(boardTriple.Union(new List<int>
                    {
                        heroRank,
                    }).ToList());
                    if (tripleResult.StraightDraw)
                    {
                        drawEvaluationResult.StraightDraw = true;
                        drawEvaluationResult.Gutshot = false;
                    }

                    if (!tripleResult.Gutshot)
                    {
                        continue;
                    }

                    if (gutShoutOut != 0 && gutShoutOut != tripleResult.GutshotOut)
                    {
                        drawEvaluationResult.StraightDraw = true;
                        return drawEvaluationResult;
                    }

                    gutShoutOut = tripleResult.GutshotOut;
                }

                if (gutShoutOut != 0)
                {
                    drawEvaluationResult.Gutshot = true;
                }
            }

            return drawEvaluationResult;
        }

        /// <summary>
        /// Two completing ranks mean open-ended, and one means a gutshot with its rank in
        /// GutshotOut. With an ace, the set is scored again with the ace as 1. That copy has no 14,
        /// so the recursion stops there, and an open-ended low result replaces the whole result.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private DrawEvaluationResult EvaluateStraightDraw(List<int> values)
        {
            DrawEvaluationResult drawEvaluationResult = new DrawEvaluationResult();
            int gutShoutOut = 0;
            int outs = GetStraightOuts(values, out gutShoutOut);
            if (outs == 2)
            {
                drawEvaluationResult.StraightDraw = true;
                drawEvaluationResult.Gutshot = false;
            }

            if (outs == 1)
            {
                drawEvaluationResult.Gutshot = true;
                drawEvaluationResult.GutshotOut = gutShoutOut;
            }

            if (values.Contains(14))
            {
                List<int> lowAceValues = values.ToList();
                lowAceValues.RemoveAll(el => el == 14);
                lowAceValues.Add(1);
                DrawEvaluationResult lowAceResult = EvaluateStraightDraw(lowAceValues);
                if (lowAceResult.StraightDraw)
                {
                    return new DrawEvaluationResult
                    {
                        StraightDraw = true,
                    };
                }

                if (lowAceResult.Gutshot)
                {
                    drawEvaluationResult.Gutshot = true;
                    drawEvaluationResult.GutshotOut = gutShoutOut;
                }
            }

            return drawEvaluationResult;
        }

        /// <summary>
        /// Counts the ranks that complete a five-rank run; duplicates or any count other than four
        /// give 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetStraightOuts(List<int> values, out int gutShoutOut)
        {
            gutShoutOut = 0;
            if (!values.IsDistinct() || values.Count != 4)
            {
                return 0;
            }

            int min = 0;
            int max = 0;
            ListExtensions.GetMinMax(values, ref min, ref max);
            int result;
            // Four in a row is open at both ends unless it reaches 14 or 1. Then it gives 1 out
            // and records that ace end as the rank, e.g. J-Q-K-A gives 1 and 14.
            if (values.IsInARowForDistinct())
            {
                if (max == 14 || min == 1)
                {
                    gutShoutOut = ((max == 14) ? 14 : 1);
                    result = 1;
                }
                else
                {
                    result = 2;
                }

                return result;
            }

            result = 0;
            // Each absent rank is added, tested and removed, so the caller's list is changed
            // during the loop and restored after; 5-6-8-9 gives 1 with out 7.
            for (int i = min - 1; i <= max && i <= 14 && i >= 1; i++)
            {
                if (!values.Contains(i))
                {
                    values.Add(i);
                    if (values.IsInARowForDistinct())
                    {
                        result++;
                        gutShoutOut = i;
                    }

                    values.RemoveAt(values.Count - 1);
                }
            }

            // With the ace counted high the loop finds no wheel gap, so a set within A-2-3-4-5
            // gets the first missing wheel rank: A-2-3-5 gives 4.
            if (result == 0 && max == 14 && min <= 5)
            {
                if (values.All(x => x == 14 || x == 2 || x == 3 || x == 4 || x == 5))
                {
                    gutShoutOut = new[] { 14, 2, 3, 4, 5 }.FirstOrDefault(x => !values.Contains(x));
                    result = 1;
                }
            }

            return result;
        }

        private List<Card> heroCards;

        private List<Card> boardCards;
    }
}
