using System;
using System.IO;

namespace Common
{
    /// <summary>
    /// An object kept in a file of its own, Config\(type name).cfg under the working directory,
    /// stored with protobuf-net.
    /// </summary>
    public abstract class SingleFileObject<T> where T : SingleFileObject<T>, new()
    {
        private static string FilePath => Path.Combine(Environment.CurrentDirectory, "Config", typeof(T).Name + ".cfg");

        /// <summary>
        /// The stored object, or this one when nothing is stored or the file cannot be read.
        /// </summary>
        public T Load()
        {
            return new SaveLoadObjectProto().TryLoadObject<T>(FilePath) ?? (T)this;
        }

        public void Save()
        {
            new SaveLoadObjectProto().SaveObject(FilePath, this);
        }
    }
}
