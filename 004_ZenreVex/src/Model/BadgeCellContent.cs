using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>
    /// A badge in a stats table cell, kept by the badge's id.
    /// </summary>
    [ProtoContract]
    public class BadgeCellContent : ProtoObject, IMultiEntityContainer<Badge>
    {
        [ProtoMember(1)]
        public int EntityId { get; set; }

        public BadgeCellContent()
        {
        }

        public BadgeCellContent(Badge badge)
        {
            EntityId = badge?.Id ?? 0;
        }
    }
}
