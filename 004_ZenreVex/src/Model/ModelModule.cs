using System.IO;
using System.Linq;
using System.Security.Cryptography;
using ClientServerCommon;
using Common;
using ProtoBuf.Meta;

namespace ZenreVex.Model
{
    public class ModelModule
    {
        /// <summary>
        /// Loads the user's filters, expression stats, HUD and popup profiles and filter groups from their folders
        /// into the repositories that Workflow hands out. The files of a locked pack are
        /// decrypted with the pack key (the obsolete one for older packs), and their entities
        /// are locked.
        /// </summary>
        public void Initialize()
        {
            LoadProtoMetadata();
            Load<Filter>();
            Load<ExpressionStat>();
            Load<HudProfile>();
            Load<PopupProfile>();
            Load<FilterGroup>();
            Load<PlayerAlias>();
            Workflow.RegisterInstance(new Factory<Filter>((filter, name) => filter.Name = name));
        }

        private static void Load<T>() where T : MultiEntity
        {
            var repository = new Repository<T>();
            var directory = PathsProvider.GetAbsoluteDir<T>();
            if (Directory.Exists(directory))
            {
                foreach (var path in Directory.GetFiles(directory, "*", SearchOption.AllDirectories).OrderBy(x => x))
                {
                    var extension = Path.GetExtension(path);
                    T entity = null;
                    if (extension == PathsProvider.GetExtension<T>())
                    {
                        entity = new SaveLoadObjectProto().TryLoadObject<T>(path);
                    }
                    else if (extension == PathsProvider.GetExtensionLocked<T>())
                    {
                        entity = LoadLocked<T>(path);
                        if (entity != null)
                            entity.IsLocked = true;
                    }

                    if (entity != null)
                        repository.ListObjects.Add(entity);
                }
            }

            Workflow.RegisterInstance(repository);
        }

        private static T LoadLocked<T>(string path) where T : MultiEntity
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

            using (var stream = new MemoryStream(decrypted))
                return (T)RuntimeTypeModel.Default.Deserialize(stream, null, typeof(T));
        }

        /// <summary>
        /// Takes out of the repository the entities of packs that are not purchased and that the
        /// pack marks to go away then.
        /// </summary>
        public static void RemoveHighlyLockedMultiEntities<T>() where T : MultiEntity, IRemovableIfNotPurchased
        {
            Workflow.GetOrThrow<Repository<T>>().ListObjects.RemoveAll(x =>
                x.IsLocked && x.ShouldBeRemovedIfNotPurchased && !LicenseProvider.IsPackPurchased(x.PackId));
        }

        private static readonly object MetadataLocker = new object();
        private static bool _protoMetadataLoaded;

        /// <summary>
        /// Registers the stored subtypes of MultiEntity with protobuf, so that an entity is
        /// stored with its id, pack and flags. Must run before any entity is loaded or saved; later
        /// calls do nothing. The numbers are stored, so they must not change.
        /// </summary>
        public static void LoadProtoMetadata()
        {
            lock (MetadataLocker)
            {
                if (_protoMetadataLoaded)
                    return;
                RuntimeTypeModel.Default[typeof(MultiEntity)]
                    .AddSubType(100, typeof(Filter))
                    .AddSubType(101, typeof(ExpressionStat))
                    .AddSubType(102, typeof(HudProfile))
                    .AddSubType(103, typeof(PopupProfile))
                    .AddSubType(104, typeof(FilterGroup))
                    .AddSubType(105, typeof(PlayerAlias));
                _protoMetadataLoaded = true;
            }
        }
    }
}
