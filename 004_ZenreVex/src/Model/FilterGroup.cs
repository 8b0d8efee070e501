using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A named group of hands that a filter picks out (e.g. weak hands), shown by its
    /// abbreviation in the postflop diagram.
    /// </summary>
    [ProtoContract]
    public class FilterGroup : MultiEntity
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public string Abbreviation { get; set; }

        [ProtoMember(3)]
        public string Description { get; set; }

        [ProtoMember(4)]
        public string Color { get; set; }

        /// <summary>
        /// Id of the filter whose hands make up the group.
        /// </summary>
        [ProtoMember(5)]
        public int FilterId { get; set; }

        /// <summary>
        /// Counted among the weak hands in the postflop diagram.
        /// </summary>
        [ProtoMember(6)]
        public bool IsWeak { get; set; }
    }
}
