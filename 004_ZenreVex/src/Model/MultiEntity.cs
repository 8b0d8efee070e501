using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// An entity kept many times over, each under its own id (a filter, an expression stat).
    /// The subtypes are registered by ModelModule.LoadProtoMetadata.
    /// </summary>
    [ProtoContract]
    public abstract class MultiEntity
    {
        [ProtoMember(1)]
        public int Id { get; set; }

        /// <summary>
        /// Shipped with the program rather than made by the user.
        /// </summary>
        [ProtoMember(2)]
        public bool IsBase { get; set; }

        /// <summary>
        /// Comes from a locked (sold) pack.
        /// </summary>
        [ProtoMember(3)]
        public bool IsLocked { get; set; }

        /// <summary>
        /// The pack the entity comes in, if any.
        /// </summary>
        [ProtoMember(4)]
        public string PackId { get; set; }

        [ProtoMember(5)]
        public string PackName { get; set; }

        [ProtoMember(6)]
        public bool IsHiddenInEditor { get; set; }
    }
}
