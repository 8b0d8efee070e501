using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ZenreVex.Import.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Hand-history files of a folder, and the hand histories of a file.
    /// </summary>
    public static class HandsFromFilesProvider
    {
        internal static readonly Regex HandStart = new Regex("^(?=Game started at: )", RegexOptions.Multiline);

        public static IEnumerable<string> GetHhFiles(string directory)
        {
            return Directory.EnumerateFiles(directory, "*.txt", SearchOption.AllDirectories);
        }

        /// <summary>
        /// The file's text cut before each hand's first line; a text of another format stays whole.
        /// </summary>
        public static IEnumerable<HandHistoryFromDb> GetHandHistories(string file)
        {
            return HandStart.Split(File.ReadAllText(file))
                .Where(x => !string.IsNullOrWhiteSpace(x))
                .Select(x => new HandHistoryFromDb {Hh = x.Trim(), Room = Rooms.WinningPokerNetwork});
        }
    }
}
