/*
 * Chooses a tournament summary parser for a text and hands parsing and date extraction to it.
 * GetParser tries the cached parser first, then four parser types in fixed order, and caches the
 * first that accepts the text in one static field shared by every caller. Parse, ParseDateTime and
 * ParseOrCatch all go through GetParser and return null when no parser accepts the text.
 * IsTournamentSummary checks a file name the same way but never updates the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Entities;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class TournamentSummaryParseHelper
    {
        private static ITournamentSummaryParser parser;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TournamentSummaryParseData Parse(string summaryText, List<string> strokes)
        {
            // Callers may pass lines already split from summaryText; otherwise they are taken from
            // the text. Parser exceptions propagate here, unlike in ParseOrCatch.
            return GetParser(summaryText)?.Parse(strokes ?? summaryText.GetStrokes());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsTournamentSummary(string fileName)
        {
            bool isTournamentSummary;

            try
            {
                // On a miss every parser is asked, but the cached one is not replaced.
                if (parser != null && parser.IsTournamentSummary(fileName))
                {
                    isTournamentSummary = true;

                    return isTournamentSummary;
                }

                isTournamentSummary = GetAllParsers().Any(x => x.IsTournamentSummary(fileName));
            }
            catch (Exception e)
            {
                // A throwing check is logged and reported as false instead of propagating.
                LogSessions.Import.LogExceptionUnique("in TournamentSummaryParseHelper.IsTournamentSummary", e);
                isTournamentSummary = false;
            }

            return isTournamentSummary;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime? ParseDateTime(string summaryText)
        {
            return GetParser(summaryText)?.ParseDateTime(summaryText);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ITournamentSummaryParser GetParser(string summaryText)
        {
            if (parser != null && parser.CanParse(summaryText))
            {
                return parser;
            }

            // If two parsers accept the same text, the one listed earlier wins and becomes the
            // cache.
            foreach (var p in GetAllParsers())
            {
                if (p.CanParse(summaryText))
                {
                    parser = p;

                    return p;
                }
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IEnumerable<ITournamentSummaryParser> GetAllParsers()
        {
            // New instances are made per call, lazily, so creation stops once a parser matches.
            yield return new PokerStarsSummaryParser();
            yield return new PacificSummaryParser();
            yield return new WinamaxSummaryParser();
            yield return new PokerTrackerSummaryParser();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TournamentSummaryParseData ParseOrCatch(string summaryText, List<string> strokes = null)
        {
            try
            {
                // Null here means either no matching parser or a failure that was logged together
                // with the summary text.
                return GetParser(summaryText)?.Parse(strokes ?? summaryText.GetStrokes());
            }
            catch (Exception e)
            {
                LogSessions.Import.LogExceptionUnique("in TournamentSummaryParseHelper.ParseOrCatch",
                    new HandParsingException("in TournamentSummaryParseHelper.ParseOrCatch", summaryText, e));
            }

            return null;
        }
    }
}
