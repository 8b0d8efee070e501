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

        // Kept as WPF's numbers (VerticalCellAlignment): the Model loads where WPF does not.
        [ProtoMember(2)]
        private int verticalAlignment;

        public VerticalCellAlignment VerticalAlignment
        {
            get => new VerticalCellAlignment(verticalAlignment);
            set => verticalAlignment = value.Value;
        }

        [ProtoMember(3)]
        private int horizontalAlignment;

        public HorizontalCellAlignment HorizontalAlignment
        {
            get => new HorizontalCellAlignment(horizontalAlignment);
            set => horizontalAlignment = value.Value;
        }

        [ProtoMember(4)]
        public Templatable<CellBackground> Background { get; set; }
    }
}
