/*
 * Converts preflop ranges between comma-separated text and a 169-entry bool array, one entry per
 * cell of a 13x13 grid, and expands a cell into concrete hands. Parsing uses
 * PreflopDiagramHelper.GetCellNmbFromAJs and expansion uses ToPreflopCellAbbr, so both must share
 * one cell numbering.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.DataView;

namespace ZenreVex.Poker
{
    public class PreflopRangeHelper
    {
        /// <summary>
        /// GetPossibleStartingHands walks this list, so hands come out with s first, then c, h and
        /// d; the list is public and mutable, and changing it changes every expansion.
        /// </summary>
        public static List<char> Suits = new List<char>
        {
            's',
            'c',
            'h',
            'd'
        };

#region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsRangeContainsCell([NotNull] bool[] preflopRange, int cellNmb)
        {
            // There is no bounds check, so cellNmb must lie within the array, normally 0 to 168.
            return preflopRange[cellNmb];
        }

        /// <summary>
        ///     Parse a string range, e.g.: AA,AJs,KTo,77
        /// </summary>
        /// <returns>Returns a 169 bool array where true values corresponds to a index of your range</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static bool[] ParsePreflopRange(string rangeString)
        {
            // A null rangeString throws here, and a repeated token just sets the same cell true
            // again.
            string[] cellStringArray = rangeString.Split(',');
            
            bool[] preflopRange = new bool[169];
            
            for (int i = 0; i < cellStringArray.Length; i++)
            {
                string cellString = cellStringArray[i];

                // Skips empty pieces, such as the one after a trailing comma in "AA,KK,"; tokens
                // are not trimmed, so " KK" reaches the lookup with its space.
                if (string.IsNullOrWhiteSpace(cellString)) continue;

                int cellIndex = PreflopDiagramHelper.GetCellNmbFromAJs(cellString);
                preflopRange[cellIndex] = true;
            }
            
            return preflopRange;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool AreRangesEqual([CanBeNull] bool[] preflopRange1, [CanBeNull] bool[] preflopRange2)
        {
            if (preflopRange1 == null && preflopRange2 == null) return true;
            if (preflopRange1 == null || preflopRange2 == null) return false;

            // Only the first 169 entries are compared, so both arrays need at least that length or
            // indexing throws.
            for (int i = 0; i < 169; i++)
            {
                if (preflopRange1[i] != preflopRange2[i]) return false;
            }

            return true;
        }        

        /// <summary>
        /// Return cell numbers of the pairs (diagonal of the 13x13 diagram)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static IEnumerable<int> EnumeratePairCellNumbers()
        {
            for (int i = 0; i < 13; i++)
            {
                // Row and column are both i on the diagonal, so i = 0 gives cell 0 and i = 12
                // gives cell 168.
                int cellNmb = i * 13 + i;
                
                yield return cellNmb;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [NotNull]
        public static IEnumerable<string> GetPossibleStartingHands(int cellNmb)
        {
            string cellAbbr = PreflopDiagramHelper.ToPreflopCellAbbr(cellNmb);

            char letter1 = cellAbbr[0];
            char letter2 = cellAbbr[1];

            // A suited cell gives 4 hands, one per shared suit: AKs yields AsKs, AcKc, AhKh, AdKd.
            if (cellAbbr.Length == 3 && cellAbbr[2] == 's')
            {
                foreach (char suit in Suits)
                {
                    yield return new string(new[] { letter1, suit, letter2, suit });
                }
            }
            else if (letter1 == letter2) // pairs AA, KK, TT e.t.c - 6 total
            {
                // j starts after i, so each unordered suit pair appears once: AA yields AsAc,
                // AsAh, AsAd, AcAh, AcAd, AhAd.
                for (int i = 0; i < Suits.Count; i++)
                {
                    for (int j = i + 1; j < Suits.Count; j++)
                    {
                        yield return new string(new[] { letter1, Suits[i], letter2, Suits[j] });
                    }
                }
            }
            else
            {
                // Any other cell is treated as offsuit and yields 12 hands, one for each ordered
                // pair of different suits, so AsKc and AcKs both appear.
                foreach (char suit1 in Suits)
                {
                    foreach (char suit2 in Suits)
                    {
                        if (suit1 == suit2) continue;

                        yield return new string(new[] { letter1, suit1, letter2, suit2 });
                    }
                }
            }
        }

#endregion
    }
}
