using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The title check of a room: a table title holds the separator its reader cuts the table name
    /// at ('-' for MPN and WPN, '/' for Winamax); null for rooms without a title reader.
    /// </summary>
    public static class VerifyTableTitleFactory
    {
        public static IVerifyTableTitle GetVerifyTableTitle(Rooms room)
        {
            switch (room)
            {
                case Rooms.Microgaming:
                case Rooms.WinningPokerNetwork:
                    return new VerifyTableTitleBySeparator('-');
                case Rooms.Winamax:
                    return new VerifyTableTitleBySeparator('/');
                default:
                    return null;
            }
        }

        private class VerifyTableTitleBySeparator : IVerifyTableTitle
        {
            private readonly char _separator;

            public VerifyTableTitleBySeparator(char separator)
            {
                _separator = separator;
            }

            public bool IsTableTitle(string tableTitle)
            {
                return !string.IsNullOrEmpty(tableTitle) && tableTitle.IndexOf(_separator) >= 0;
            }
        }
    }
}
