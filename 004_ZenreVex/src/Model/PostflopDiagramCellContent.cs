using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stats table cell that shows the postflop diagram (hands by hand-strength group) of a filter.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public bool IsVertical { get; set; }

        /// <summary>
        /// The cell's own options apply rather than the diagram settings.
        /// </summary>
        [ProtoMember(3)]
        public bool HasPersonalOptions { get; set; }

        [ProtoMember(4)]
        public bool ShowWeakHandsPercent { get; set; }

        public bool IsOptionsPersonal()
        {
            return HasPersonalOptions;
        }
    }
}
