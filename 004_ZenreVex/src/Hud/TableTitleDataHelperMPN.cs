/*
 * Turns a table window title for this network into TableTitleData: each marker text found in the
 * title sets one flag, Hold'em is assumed whenever Omaha is absent, and the name is cut out around
 * '-' characters.
 */
using Common;
using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    public class TableTitleDataHelperMPN : ITableTitleDataHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableTitleData GetData(string tableTitle)
        {
            var res = new TableTitleData();
            res.TableTitle = tableTitle;
            new StringReader(tableTitle)
                    .On("Cap", r => res.IsCap = true)
                    .On("Omaha", r => res.IsOmaha = true)
                    .On("Fixed", r => res.IsLimit = true)
                    .On("Pot Limit", r => res.IsPotLimit = true)
                    .On("Table ", r => res.IsTourney = true)
                    .On("Blaze", r => res.IsZoom = true);

            res.IsHoldem = !res.IsOmaha;
            

            // For tournaments FromLastToEnd("-") supplies the name; otherwise the nested
            // LastIndexOf finds the next-to-last '-', the reader skips past it and reads up to the
            // next '-', so "A - B - C" yields "B".
            res.TableName = res.IsTourney ? tableTitle.FromLastToEnd("-").Trim() : new StringReader(tableTitle).SkipTo(tableTitle.LastIndexOf('-', tableTitle.LastIndexOf('-') - 1)).Skip(1).ReadUntil('-').Trim();

            return res;
        }
    }
}
