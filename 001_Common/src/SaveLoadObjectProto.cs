/*
 * Saves and loads objects as protobuf files through the TypeModel chosen at construction, or the
 * default runtime model when none is given.
 */
using System.IO;
using ProtoBuf.Meta;

namespace Common
{
    /// <summary>
    /// Stores objects with protobuf-net, through the given type model or the default one.
    /// </summary>
    public class SaveLoadObjectProto : ISaveLoadObjectService
    {
        private readonly TypeModel _model;

        public SaveLoadObjectProto(TypeModel model = null)
        {
            _model = model ?? RuntimeTypeModel.Default;
        }

        public T LoadObject<T>(string path)
        {
            // The type is passed explicitly because the protobuf stream carries no type
            // information.
            using (var stream = File.OpenRead(path))
                return (T)_model.Deserialize(stream, null, typeof(T));
        }

        public void SaveObject(string path, object obj)
        {
            // The folder is created first so that File.Create finds it; an existing file is
            // overwritten.
            DirectoryHelper.CreateIfNotExists(FileHelper.GetDirFromPath(path));
            using (var stream = File.Create(path))
                _model.Serialize(stream, obj);
        }
    }
}
