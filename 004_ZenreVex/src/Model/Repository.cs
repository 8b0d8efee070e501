using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using System.Security.Cryptography;
using ClientServerCommon;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The entities of one type; the program reaches it through Workflow.Get&lt;Repository&lt;T&gt;&gt;().
    /// Each entity is kept in a file of its own, named by its id, in the folder of its type
    /// (PathsProvider); a locked entity gets the locked extension.
    /// </summary>
    public class Repository<T> where T : MultiEntity
    {
        private readonly string dir;

        public Repository() : this(PathsProvider.GetAbsoluteDir<T>())
        {
        }

        public Repository(string dir)
        {
            this.dir = dir;
        }

        public List<T> ListObjects { get; } = new List<T>();

        /// <summary>
        /// Null when no entity has this id.
        /// </summary>
        public T GetById(int id)
        {
            return ListObjects.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Reads every file of the folder, the packs' files among them; the first file found for
        /// an id wins.
        /// </summary>
        public Repository<T> Load()
        {
            if (!Directory.Exists(dir))
                return this;
            var entities = Directory.GetFiles(dir, "*" + PathsProvider.GetExtension<T>()).Select(x => new SaveLoadObjectProto().LoadObject<T>(x))
                .Concat(Directory.GetFiles(dir, "*" + PathsProvider.GetExtensionLocked<T>()).Select(LoadLocked));
            foreach (var entity in entities)
            {
                if (GetById(entity.Id) == null)
                    ListObjects.Add(entity);
            }
            return this;
        }

        /// <summary>
        /// A pack's file is encrypted with the pack key (LockConfig) unless it holds a profile,
        /// which LockConfig writes as it is.
        /// </summary>
        private static T LoadLocked(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            try
            {
                bytes = SymmetricCryptHelper.Decrypt(bytes, PacksProvider.Key, PacksProvider.IV);
            }
            catch (CryptographicException)
            {
            }
            using (var stream = new MemoryStream(bytes))
                return Serializer.Deserialize<T>(stream);
        }

        public int GetNextId()
        {
            return ListObjects.Count == 0 ? 1 : ListObjects.Max(x => x.Id) + 1;
        }

        /// <summary>
        /// Stores the entity, giving it an id when it has none; it takes the place of the stored
        /// entity with its id.
        /// </summary>
        public void Save(T entity)
        {
            if (entity.Id == 0)
                entity.Id = GetNextId();
            int index = ListObjects.FindIndex(x => x.Id == entity.Id);
            if (index < 0)
                ListObjects.Add(entity);
            else
                ListObjects[index] = entity;
            new SaveLoadObjectProto().SaveObject(GetPath(entity), entity);
        }

        /// <summary>
        /// The target takes a copy of the source's content under its own id; the source is removed.
        /// </summary>
        public void Overwrite(T source, T target)
        {
            var copy = Serializer.DeepClone(source);
            copy.Id = target.Id;
            Remove(source);
            Save(copy);
        }

        public void Remove(T entity)
        {
            ListObjects.RemoveAll(x => x.Id == entity.Id);
            FileHelper.RemoveIfExists(GetPath(entity));
        }

        private string GetPath(T entity)
        {
            return Path.Combine(dir, entity.Id + (entity.IsLocked ? PathsProvider.GetExtensionLocked<T>() : PathsProvider.GetExtension<T>()));
        }
    }

    /// <summary>
    /// Makes new entities of one type from existing ones.
    /// </summary>
    public class Factory<T> where T : MultiEntity
    {
        private readonly Action<T, string> setName;

        public Factory(Action<T, string> setName)
        {
            this.setName = setName;
        }

        /// <summary>
        /// A deep copy under a new name and a new id, neither base nor locked; stored at once
        /// unless save is false.
        /// </summary>
        public T CloneObject(string name, T source, bool save = true)
        {
            var repository = Workflow.GetOrThrow<Repository<T>>();
            var clone = Serializer.DeepClone(source);
            clone.Id = repository.GetNextId();
            clone.IsBase = false;
            clone.IsLocked = false;
            clone.PackId = null;
            clone.PackName = null;
            clone.IsHiddenInEditor = false;
            setName(clone, name);
            if (save)
                repository.Save(clone);
            return clone;
        }
    }
}
