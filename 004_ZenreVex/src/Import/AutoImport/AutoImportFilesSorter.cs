/*
 * Orders auto-import file paths so hand-history files come before tournament-summary files, judged
 * by each path's bare file name. Within each group, paths keep ordinal order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Entities;
using ZenreVex.Poker;


namespace ZenreVex.Import.AutoImport
{
    /// <summary>
    /// Сортируем файлы для автоматического импорта таким образом, чтобы в начале шли файлы 
    /// с раздачами, а потом с турнирами
    /// </summary>
    public class AutoImportFilesSorter: IComparer<string>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(string x, string y)
        {
            bool xIsTournament = ZenreVex.ParseAndProcess.Helpers.TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(x));
            bool yIsTournament = ZenreVex.ParseAndProcess.Helpers.TournamentSummaryParseHelper.IsTournamentSummary(FileHelper.GetJustFileName(y));
            if (xIsTournament == yIsTournament)
            {
                // Files of the same kind compare by full path with an ordinal, culture-independent
                // comparison.
                return String.CompareOrdinal(x, y);                
            }
            // A tournament summary in x sorts after a hand-history y; the reverse case returns -1.
            if (xIsTournament)
            {
                return 1;
            }
            return -1;

        }
    }
}
