using System;
using System.IO;
using Newtonsoft.Json;

namespace Common
{
    /// <summary>
    /// Stores objects as JSON text.
    /// </summary>
    public class SaveLoadObjectJson : ISaveLoadObjectService
    {
        public T LoadObject<T>(string path)
        {
            return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
        }

        public T TryLoadObject<T>(string path) where T : class
        {
            try
            {
                return File.Exists(path) ? LoadObject<T>(path) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        public void SaveObject(string path, object obj)
        {
            DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(path));
            File.WriteAllText(path, JsonHelper.Serialize(obj));
        }
    }
}
