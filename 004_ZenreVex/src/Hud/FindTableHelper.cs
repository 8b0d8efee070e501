/*
 * Locates the window of the poker table where a parsed hand was played. FindTable runs several
 * window searches in turn, each filtered by IsTableMatch on the hand's table name and room, and
 * returns the first non-zero handle. IsTableMatch checks the text right after the name, so a name
 * found inside a longer table name does not count as a match.
 */
using ZenreVex.Import;
using Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;
using System;
using System.Windows;

namespace ZenreVex.Hud {
    public class FindTableHelper : IFindTable {
        public IntPtr FindTable(Hand hand) {
            // Pacific searches try the room's class name first, then the Qt class name. Only when
            // converted hand histories drive the HUD do they fall back to a search with a null
            // class name.
            if (hand.Room == Rooms.Pacific) {
                IntPtr pacificTable = WinApiHelper.FindTablePacific(x => IsTableMatch(hand.TableName, hand.Room, x), hand.Room.GetClassName());
                if (pacificTable == IntPtr.Zero) pacificTable = WinApiHelper.FindTablePacific(x => IsTableMatch(hand.TableName, hand.Room, x), "Qt5QWindowIcon");
                if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && pacificTable == IntPtr.Zero) pacificTable = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x), null);

                return pacificTable;
            }

            IntPtr table = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x), hand.Room.GetClassName());

            if (table != IntPtr.Zero)
                return table;

            // If the room's own class name finds nothing, WinningPokerNetwork retries with a null
            // class name and IPoker tries two Qt class names. Other rooms go straight to the
            // converted-history fallback.
            if (hand.Room == Rooms.WinningPokerNetwork) {
                table = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x), null);
            } else if (hand.Room == Rooms.IPoker) {
                table = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x), "Qt5QWindowIcon");
                if (table == IntPtr.Zero) table = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x), "Qt5QWindowOwnDCIcon");
            }

            if (ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && table == IntPtr.Zero)
                return WinApiHelper.FindTable(x => IsTableMatch(hand.TableName, hand.Room, x), null);

            return table;
        }

        public bool IsTableMatch(string tableName, Rooms room, string tableTitle) {
            var nameIndex = tableTitle.IndexOf(tableName, StringComparison.Ordinal);

            if (nameIndex == -1)
                return false;

            if (room == Rooms.PokerStars)
                return true;

            var reader = new StringReader(tableTitle);
            reader.SkipTo(nameIndex + tableName.Length);

            // An integer read right after the name means the title belongs to a longer table name,
            // e.g. name "Table 1" in the title "Table 12".
            if (reader.ReadIntFromCurrent(true) != null)
                return false;

            if (room == Rooms.WinningPokerNetwork) {
                // For WinningPokerNetwork, a number after the dash that follows the name rejects
                // the title.
                if (reader.Next(" -") || reader.Next("-")) {
                    var wpnId = reader.SkipAfter("- ").ReadIntFromCurrent(true);
                    if (wpnId != null) return false;
                }
            }

            if (tableName.EndsWithInteger())
                return true;

            // The reader is rebuilt because the checks above moved it. A space and then a number
            // below 100 rejects the title, e.g. name "Table" in "Table 5". A number of 100 or more
            // passes, and so does no number, because a null compared with 100 is false.
            reader = new StringReader(tableTitle).SkipTo(nameIndex + tableName.Length);

            if (reader.Current == ' ') {
                var id = reader.Skip(1).ReadIntFromCurrent(true);
                if (id < 100) return false;
            }

            return true;
        }
    }
}
