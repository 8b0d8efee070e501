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
        /// Null when the file is missing or cannot be read.
        /// </summary>
        T TryLoadObject<T>(string path) where T : class;

        /// <summary>
        /// Creates the file's folder when needed and overwrites the file.
        /// </summary>
        void SaveObject(string path, object obj);
    }
}
