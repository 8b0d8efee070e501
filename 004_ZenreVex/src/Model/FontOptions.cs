using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class FontOptions
    {
        /// <summary>
        /// The font of a cell that sets none.
        /// </summary>
        public static FontOptions Default => new FontOptions { Foreground = "White", FontSize = 12 };

        /// <summary>
        /// A colour as WPF reads it, e.g. "#FF1E88E5" or "Black".
        /// </summary>
        [ProtoMember(1)]
        public string Foreground { get; set; }

        [ProtoMember(2)]
        public double FontSize { get; set; }

        [ProtoMember(3)]
        public bool IsUnderlined { get; set; }

        public FontOptions Clone()
        {
            return (FontOptions)MemberwiseClone();
        }
    }
}
