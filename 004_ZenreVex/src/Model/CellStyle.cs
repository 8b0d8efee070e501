using Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The look of a table cell that copy and paste of a style carry: font, alignment, background.
    /// </summary>
    [ProtoContract]
    public class CellStyle
    {
        [ProtoMember(1)]
        public Templatable<FontOptions> FontOptions { get; set; }

        [ProtoMember(2)]
        public SerializableVerticalAlignment VerticalAlignment { get; set; }

        [ProtoMember(3)]
        public SerializableHorizontalAlignment HorizontalAlignment { get; set; }

        [ProtoMember(4)]
        public Templatable<CellBackground> Background { get; set; }
    }
}
