using System.Collections.Generic;
using Common;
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

        /// <summary>
        /// The font of its own or from a template; null takes the default font.
        /// </summary>
        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions { get; set; }

        /// <summary>
        /// Colours of the text by the value of the stat of ColorRangesDependancyId; null when none.
        /// </summary>
        [ProtoMember(3)]
        public List<ColorRange> ColorRanges { get; set; }

        /// <summary>
        /// The filter whose value picks the colour; zero when none.
        /// </summary>
        [ProtoMember(4)]
        public int ColorRangesDependancyId { get; set; }

        // Kept as WPF's numbers (VerticalCellAlignment): the Model loads where WPF does not.
        [ProtoMember(5)]
        private int verticalAlignment = CellAlignment.Center;

        public VerticalCellAlignment VerticalAlignment
        {
            get => new VerticalCellAlignment(verticalAlignment);
            set => verticalAlignment = value.Value;
        }

        [ProtoMember(6)]
        private int horizontalAlignment = CellAlignment.Center;

        public HorizontalCellAlignment HorizontalAlignment
        {
            get => new HorizontalCellAlignment(horizontalAlignment);
            set => horizontalAlignment = value.Value;
        }

        /// <summary>
        /// The caption opens the popup AssignedPopupId.
        /// </summary>
        [ProtoMember(7)]
        public bool IsPopupAssigned { get; set; }

        [ProtoMember(8)]
        public int AssignedPopupId { get; set; }

        public TextCellContent()
        {
        }

        public TextCellContent(string text)
        {
            Text = text;
        }
    }
}
