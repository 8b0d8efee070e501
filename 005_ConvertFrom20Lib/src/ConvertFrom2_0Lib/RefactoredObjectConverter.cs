using Common;
using System;
using System.IO;

namespace ConvertFrom2_0Lib
{
    public static class RefactoredObjectConverter
    {
        /// <summary>
        /// Loads every file with the extension in the folder and hands each object to convert, then
        /// deletes the file unless keepOldFiles. A file that fails to load or convert is logged and
        /// left where it is; the rest still convert. A missing folder converts nothing.
        /// </summary>
        public static void ConvertAll<T>(string dir, string extension, Action<T> convert, bool keepOldFiles, ISaveLoadObjectService loadService = null)
        {
            if (!Directory.Exists(dir)) return;
            loadService = loadService ?? new SaveLoadObjectXML();
            foreach (var path in Directory.GetFiles(dir, "*" + extension))
            {
                try
                {
                    convert(loadService.LoadObject<T>(path));
                    if (!keepOldFiles)
                        File.Delete(path);
                }
                catch (Exception ex)
                {
                    Logger.Main.LogException(string.Format("Error when convert {0} from \n{1}", typeof(T), path), ex);
                }
            }
        }
    }
}
