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

        [ProtoMember(5)]
        public SerializableVerticalAlignment VerticalAlignment { get; set; } = SerializableVerticalAlignment.Center;

        [ProtoMember(6)]
        public SerializableHorizontalAlignment HorizontalAlignment { get; set; } = SerializableHorizontalAlignment.Center;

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
