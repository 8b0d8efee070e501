using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// One element placed on a stat page, e.g. a stats table.
    /// </summary>
    [ProtoContract]
    public class StatPageItem
    {
        [ProtoMember(1)]
        public ProtoObject Content { get; set; }

        [ProtoMember(2)]
        public bool IsDisplayOptionsHidden { get; set; }

        /// <summary>
        /// Null: always shown.
        /// </summary>
        [ProtoMember(3)]
        public DisplayOptions DisplayOptions { get; set; }
    }
}
