using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The title reader of a room; null for a room whose titles no reader knows.
    /// </summary>
    public static class TableTitleDataHelperFactory
    {
        public static ITableTitleDataHelper GeTableTitleDataHelper(Rooms room)
        {
            switch (room)
            {
                case Rooms.Microgaming:
                    return new TableTitleDataHelperMPN();
                case Rooms.WinningPokerNetwork:
                    return new TableTitleDataHelperWPN();
                case Rooms.Winamax:
                    return new TableTitleDataParserWinamax();
                default:
                    return null;
            }
        }
    }
}
