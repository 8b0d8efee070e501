/*
 * Turns a table title into TableTitleData: the name is the trimmed text before the first '-',
 * marker texts set the cap, game, limit and tournament flags, and any game not marked Omaha counts
 * as Hold'em.
 */
using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    public class TableTitleDataHelperWPN : ITableTitleDataHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableTitleData GetData(string tableTitle)
        {
            var res = new TableTitleData();
            res.TableTitle = tableTitle;

            // The "Cap" check comes before the name is read and the "CAP" check after it; either
            // one sets IsCap.
            new StringReader(tableTitle)
                .On("Cap", r => res.IsCap = true)
                .ReadUntil('-', x => res.TableName = x.Trim())
                .On("CAP", r => res.IsCap = true)
                .On("Omaha", r => res.IsOmaha = true)
                .On("Fixed", r => res.IsLimit = true)
                .On("Pot Limit", r => res.IsPotLimit = true)
                .On("Table ", r => res.IsTourney = true);

            res.IsHoldem = !res.IsOmaha;

            

            return res;
        }
    }
}
