using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ClientServerCommon;
using Common;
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
        /// Reads every file of the folder and its subfolders; the first file found for an id wins.
        /// The files of a locked pack are decrypted with the pack key (the obsolete one for older
        /// packs), as LockConfig encrypts them, and their entities are locked.
        /// </summary>
        public Repository<T> Load()
        {
            if (!Directory.Exists(dir))
                return this;
            foreach (var path in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(x => x))
            {
                T entity = null;
                if (Path.GetExtension(path) == PathsProvider.GetExtension<T>())
                {
                    entity = new SaveLoadObjectProto().TryLoadObject<T>(path);
                }
                else if (Path.GetExtension(path) == PathsProvider.GetExtensionLocked<T>())
                {
                    entity = LoadLocked(path);
                    if (entity != null)
                        entity.IsLocked = true;
                }

                if (entity != null && GetById(entity.Id) == null)
                    ListObjects.Add(entity);
            }
            return this;
        }

        private static T LoadLocked(string path)
        {
            var data = File.ReadAllBytes(path);
            byte[] decrypted;
            try
            {
                decrypted = SymmetricCryptHelper.Decrypt(data, PacksProvider.Key, PacksProvider.IV);
            }
            catch (CryptographicException)
            {
                try
                {
                    decrypted = SymmetricCryptHelper.Decrypt(data, PacksProvider.KeyObsolete, PacksProvider.IVObsolete);
                }
                catch (CryptographicException e)
                {
                    ZenreVex.Common.LogSessions.Main.LogException("Locked file " + path, e);
                    return null;
                }
            }

            try
            {
                return decrypted.Deserialize<T>();
            }
            catch (Exception e)
            {
                ZenreVex.Common.LogSessions.Main.LogException("Locked file " + path, e);
                return null;
            }
        }

        public int GetNextId()
        {
            return ListObjects.Count == 0 ? 1 : ListObjects.Max(x => x.Id) + 1;
        }

        /// <summary>
        /// Stores the entity, giving it an id when it has none; it takes the place of the stored
        /// entity with its id. A new entity is published (EntityAdded), a stored one again
        /// (EntityChanged).
        /// </summary>
        public void Save(T entity)
        {
            if (entity.Id == 0)
                entity.Id = GetNextId();
            int index = ListObjects.FindIndex(x => x.Id == entity.Id);
            if (index < 0)
                ListObjects.Add(entity);
            // The list is left untouched when the entity is already in it, so an entity can be
            // saved while the list is walked (the 3.2.1.177 update does).
            else if (!ReferenceEquals(ListObjects[index], entity))
                ListObjects[index] = entity;
            // A locked entity stays encrypted with the pack key, as its pack was written.
            if (entity.IsLocked)
            {
                DirectoryHelper.CreateIfNotExists(dir);
                File.WriteAllBytes(GetPath(entity), SymmetricCryptHelper.Encrypt(entity.SerializeToBytes(), PacksProvider.Key, PacksProvider.IV));
            }
            else
                new SaveLoadObjectProto().SaveObject(GetPath(entity), entity);
            if (index < 0)
                Workflow.EventAggregator.GetEvent<EntityAdded<T>>().Publish(entity);
            else
                Workflow.EventAggregator.GetEvent<EntityChanged<T>>().Publish(entity);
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
            Workflow.EventAggregator.GetEvent<EntityRemoved<T>>().Publish(entity);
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
