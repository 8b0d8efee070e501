/*
 * Maps compact action stamps such as "RRC" (X check, B bet, R raise, F fold, C call) to preflop
 * and postflop row enums, to action-type sequences and to readable text. The static constructor
 * fills two read-only lookup tables keyed by stamps of at most three letters, and the row
 * converters cut longer stamps to that length before looking them up. The StartsWith extensions
 * compare rows by their enum names.
 */
using Common;
using ZenreVex.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public static class ActionRowsHelper
    {
        /// <summary>
        /// Every PostflopActionRows value except None, built once in the static constructor.
        /// </summary>
        public static readonly List<PostflopActionRows> AvailablePostflopRowsExceptNone;
        public static readonly List<PreflopActionRows> AvailablePreflopRowsExceptNone;
        /// <summary>
        /// Keys are stamps of one to three letters. For checks, the only key is "X", so other check
        /// stamps rely on the fallback in ToPreflopActionRow.
        /// </summary>
        private static readonly Dictionary<string, PreflopActionRows> preflopActionRowsByFullActionRows;
        /// <summary>
        /// Unlike the preflop table, this also holds the X and B stamps with up to two follow-up
        /// actions, for example "XCR" and "BRF".
        /// </summary>
        private static readonly Dictionary<string, PostflopActionRows> postflopActionRowsByFullActionRows;

        static ActionRowsHelper()
        {
            AvailablePreflopRowsExceptNone = EnumHelper.GetValues<PreflopActionRows>().NotEqual(PreflopActionRows.None).ToList();
            preflopActionRowsByFullActionRows = new Dictionary<string, PreflopActionRows>
            {
                {"F", PreflopActionRows.F},
                {"C", PreflopActionRows.C},
                {"CF", PreflopActionRows.CF},
                {"CC", PreflopActionRows.CC},
                {"CR", PreflopActionRows.CR},
                {"CCF", PreflopActionRows.CCF},
                {"CCC", PreflopActionRows.CCC},
                {"CCR", PreflopActionRows.CCR},
                {"CRF", PreflopActionRows.CRF},
                {"CRC", PreflopActionRows.CRC},
                {"CRR", PreflopActionRows.CRR},
                {"R", PreflopActionRows.R},
                {"RF", PreflopActionRows.RF},
                {"RC", PreflopActionRows.RC},
                {"RR", PreflopActionRows.RR},
                {"RCF", PreflopActionRows.RCF},
                {"RCC", PreflopActionRows.RCC},
                {"RCR", PreflopActionRows.RCR},
                {"RRF", PreflopActionRows.RRF},
                {"RRC", PreflopActionRows.RRC},
                {"RRR", PreflopActionRows.RRR},
                {"X", PreflopActionRows.X}
            };


            postflopActionRowsByFullActionRows = new Dictionary<string, PostflopActionRows>
            {
                {"F", PostflopActionRows.F},
                {"C", PostflopActionRows.C},
                {"CF", PostflopActionRows.CF},
                {"CC", PostflopActionRows.CC},
                {"CR", PostflopActionRows.CR},
                {"CCF", PostflopActionRows.CCF},
                {"CCC", PostflopActionRows.CCC},
                {"CCR", PostflopActionRows.CCR},
                {"CRF", PostflopActionRows.CRF},
                {"CRC", PostflopActionRows.CRC},
                {"CRR", PostflopActionRows.CRR},
                {"R", PostflopActionRows.R},
                {"RF", PostflopActionRows.RF},
                {"RC", PostflopActionRows.RC},
                {"RR", PostflopActionRows.RR},
                {"RCF", PostflopActionRows.RCF},
                {"RCC", PostflopActionRows.RCC},
                {"RCR", PostflopActionRows.RCR},
                {"RRF", PostflopActionRows.RRF},
                {"RRC", PostflopActionRows.RRC},
                {"RRR", PostflopActionRows.RRR},
                {"X", PostflopActionRows.X},
                {"XF", PostflopActionRows.XF},
                {"XC", PostflopActionRows.XC},
                {"XR", PostflopActionRows.XR},
                {"XCF", PostflopActionRows.XCF},
                {"XCC", PostflopActionRows.XCC},
                {"XCR", PostflopActionRows.XCR},
                {"XRF", PostflopActionRows.XRF},
                {"XRC", PostflopActionRows.XRC},
                {"XRR", PostflopActionRows.XRR},
                {"B", PostflopActionRows.B},
                {"BF", PostflopActionRows.BF},
                {"BC", PostflopActionRows.BC},
                {"BR", PostflopActionRows.BR},
                {"BCF", PostflopActionRows.BCF},
                {"BCC", PostflopActionRows.BCC},
                {"BCR", PostflopActionRows.BCR},
                {"BRF", PostflopActionRows.BRF},
                {"BRC", PostflopActionRows.BRC},
                {"BRR", PostflopActionRows.BRR}
            };

            AvailablePostflopRowsExceptNone = EnumHelper.GetValues<PostflopActionRows>().NotEqual(PostflopActionRows.None).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopActionRows ToPreflopActionRow(string actionStamp)
        {
            // Null, empty or whitespace-only stamps map to None instead of throwing.
            if (String.IsNullOrWhiteSpace(actionStamp))
                return PreflopActionRows.None;

            // Only the first three actions pick the row: "RRCF" becomes "RRC", which maps to RRC.
            if (actionStamp.Length > 3)
                actionStamp = actionStamp.Substring(0, 3);

            PreflopActionRows result;
            // The lookup uses the default string comparer, so it is case-sensitive: "rr" is not
            // found and falls through.
            if (preflopActionRowsByFullActionRows.TryGetValue(actionStamp, out result))
                return result;

            // Check stamps that have no key of their own collapse to X, for example "XR" gives X.
            // Any other stamp not in the table throws below.
            if (actionStamp.StartsWith("X"))
                return PreflopActionRows.X;

            throw new InvalidOperationException($"Can't convert actionStamp '{actionStamp}' to PreflopActionRow");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PostflopActionRows ToPostflopActionRow(string actionStamp)
        {
            // Null, empty or whitespace-only stamps map to None instead of throwing.
            if (String.IsNullOrWhiteSpace(actionStamp))
                return PostflopActionRows.None;

            // The stamp is cut to three actions, so "BRRF" is looked up as "BRR".
            if (actionStamp.Length > 3)
                actionStamp = actionStamp.Substring(0, 3);

            PostflopActionRows result;
            // There is no prefix fallback here. A cut stamp missing from the table, such as "BB",
            // throws.
            if (postflopActionRowsByFullActionRows.TryGetValue(actionStamp, out result))
                return result;

            throw new InvalidOperationException($"Can't convert actionStamp '{actionStamp}' to PostflopActionRow");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<ActionTypes> ActionStampToActionTypes(string actionStamp)
        {
            // This is an iterator, so nothing runs until the result is enumerated. Characters
            // other than X, B, R, F and C produce no item, so "X-R" yields Check, Raise.
            foreach (var ch in actionStamp)
            {
                if (ch == 'X')
                    yield return ActionTypes.Check;

                else if (ch == 'B')
                    yield return ActionTypes.Bet;

                else if (ch == 'R')
                    yield return ActionTypes.Raise;

                else if (ch == 'F')
                    yield return ActionTypes.Fold;

                else if (ch == 'C')
                    yield return ActionTypes.Call;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ActionStampToFullActionsString(string actionStamp)
        {
            // The result starts as null. The loop assigns to it only when the stamp has at least
            // one character.
            string result = null;
            for (int i = 0; i < actionStamp.Length; i++)
            {
                char ch = actionStamp[i];
                if (ch == 'X') result += "Check";
                if (ch == 'B') result += "Bet";
                if (ch == 'F') result += "Fold";
                if (ch == 'C') result += "Call";
                if (ch == 'R') result += "Raise";

                // A space follows every character, including ones that match no word. For "XR" the
                // string built is "Check Raise " before CutLastChar is applied.
                result += " ";
            }

            return result.CutLastChar();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWith(this PreflopActionRows row, PreflopActionRows subRow)
        {
            // The enum names are compared as text, so CRR.StartsWith(CR) is true and every row
            // starts with itself.
            return row.ToString().StartsWith(subRow.ToString());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool StartsWith(this PostflopActionRows row, PostflopActionRows subRow)
        {
            // The postflop comparison works the same way, by name: BRC.StartsWith(B) is true,
            // while XR.StartsWith(R) is false.
            return row.ToString().StartsWith(subRow.ToString());
        }
    }
}
