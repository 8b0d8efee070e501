using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// Stores one object in one file.
    /// </summary>
    public interface ISaveLoadObjectService
    {
        /// <summary>
        /// Throws when the file is missing or cannot be read.
        /// </summary>
        T LoadObject<T>(string path);

        /// <summary>
        /// Creates the file's folder when needed and overwrites the file.
        /// </summary>
        void SaveObject(string path, object obj);
    }

    public static class SaveLoadObjectServiceExtensions
    {
        /// <summary>
        /// Null when the file is missing or cannot be read.
        /// </summary>
        public static T TryLoadObject<T>(this ISaveLoadObjectService service, string path) where T : class
        {
            try
            {
                return File.Exists(path) ? service.LoadObject<T>(path) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
