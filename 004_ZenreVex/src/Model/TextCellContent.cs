using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A caption in a stats table cell.
    /// </summary>
    [ProtoContract]
    public class TextCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public string Text { get; set; }
    }
}
