/*
 * Saves and loads objects as XML files, creating a new XmlSerializer for each call.
 */
using System.IO;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// Stores objects as XML with XmlSerializer.
    /// </summary>
    public class SaveLoadObjectXML : ISaveLoadObjectService
    {
        public T LoadObject<T>(string path)
        {
            using (var stream = File.OpenRead(path))
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
        }

        public void SaveObject(string path, object obj)
        {
            DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(path));
            // The object is serialized by its runtime type, so loading it needs that same type as
            // T.
            using (var stream = File.Create(path))
                new XmlSerializer(obj.GetType()).Serialize(stream, obj);
        }
    }
}
