using Common;
using ProtoBuf.Meta;

namespace ZenreVex.Model
{
    public class ModelModule
    {
        /// <summary>
        /// Loads the user's filters, expression stats, HUD and popup profiles and filter groups from their folders
        /// into the repositories that Workflow hands out (a locked pack's files too, see
        /// Repository.Load), and registers the factory of filters.
        /// </summary>
        public void Initialize()
        {
            LoadProtoMetadata();
            Workflow.RegisterInstance(new Repository<Filter>().Load());
            Workflow.RegisterInstance(new Repository<ExpressionStat>().Load());
            Workflow.RegisterInstance(new Repository<HudProfile>().Load());
            Workflow.RegisterInstance(new Repository<PopupProfile>().Load());
            Workflow.RegisterInstance(new Repository<FilterGroup>().Load());
            Workflow.RegisterInstance(new Repository<PlayerAlias>().Load());
            Workflow.RegisterInstance(new Factory<Filter>((filter, name) => filter.Name = name));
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
                    .AddSubType(105, typeof(RangeResearch.RangeReport))
                    .AddSubType(106, typeof(PlayerAlias))
                    .AddSubType(107, typeof(Badge));
                _protoMetadataLoaded = true;
            }
        }
    }
}
