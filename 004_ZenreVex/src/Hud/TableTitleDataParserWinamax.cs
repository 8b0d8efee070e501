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
            // Only the name, Omaha and tournament are read here. The name is the text before the
            // first '/', trimmed.
            new StringReader(tableTitle)
                .ReadUntil('/', x => res.TableName = x.Trim())
                .On("Omaha", x => { res.IsOmaha = true; })
                .On("Tournament", x => { res.IsTourney = true; });
            return res;            
        }
    }
}
