using System;
using System.IO;
using Common;

namespace ZenreVex.Import
{
    public static class HhFileFormatHelper
    {
        /// <summary>
        /// The file is a hand-history file that holds hands of the format the program reads; one
        /// that cannot be read is not.
        /// </summary>
        public static bool HasSupportedHhFileFormat(string file)
        {
            try
            {
                return string.Equals(Path.GetExtension(file), ".txt", StringComparison.OrdinalIgnoreCase)
                       && HandsFromFilesProvider.HandStart.IsMatch(File.ReadAllText(file));
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
