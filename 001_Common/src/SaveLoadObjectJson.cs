using System.IO;

namespace Common
{
    /// <summary>
    /// Stores objects as JSON text.
    /// </summary>
    public class SaveLoadObjectJson
    {
        public void SaveObject(string path, object obj)
        {
            DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(path));
            File.WriteAllText(path, JsonHelper.Serialize(obj));
        }
    }
}
