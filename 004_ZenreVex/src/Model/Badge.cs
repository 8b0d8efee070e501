using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A mark that a stats table cell can show in place of a stat (an entity, kept by id).
    /// </summary>
    [ProtoContract]
    public class Badge : MultiEntity
    {
        [ProtoMember(1)]
        public string Name { get; set; }
    }
}
