using System.IO;

namespace Common
{
    public static class DirectoryHelper
    {
        public static void CreateIfNotExists(string path)
        {
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Deletes the folder with everything in it, when it exists.
        /// </summary>
        public static void DeleteIfExists(string path)
        {
            if (Directory.Exists(path))
                Directory.Delete(path, true);
        }
    }
}
