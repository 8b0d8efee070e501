using System.IO;

namespace Common
{
    public static class FileHelper
    {
        /// <summary>
        /// The file name with its extension, without the folder.
        /// </summary>
        public static string GetJustFileName(string path)
        {
            return Path.GetFileName(path);
        }

        public static string GetDirFromPath(string path)
        {
            return Path.GetDirectoryName(path);
        }

        public static void RemoveIfExists(string path)
        {
            if (File.Exists(path))
                File.Delete(path);
        }
    }
}
