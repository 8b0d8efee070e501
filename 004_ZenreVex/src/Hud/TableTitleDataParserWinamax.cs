using ClientServerCommon;
using ZenreVex.ParseAndProcess.Parsers;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    public class TableTitleDataParserWinamax : ITableTitleDataHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TableTitleData GetData(string tableTitle)
        {            
            TableTitleData res = new TableTitleData();
            res.TableTitle = tableTitle;
            // Only the name, Omaha and tournament are read here, and any game not marked Omaha is
            // Hold'em. The name is the text before the first '/', trimmed.
            new StringReader(tableTitle)
                .ReadUntil('/', x => res.TableName = x.Trim())
                .On("Omaha", x => { res.IsOmaha = true; })
                .On("Tournament", x => { res.IsTourney = true; });
            res.IsHoldem = !res.IsOmaha;
            return res;            
        }
    }
}
