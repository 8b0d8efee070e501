using ProtoBuf.Meta;

namespace ZenreVex.Model
{
    public class ModelModule
    {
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
                    .AddSubType(104, typeof(FilterGroup));
                _protoMetadataLoaded = true;
            }
        }
    }
}
