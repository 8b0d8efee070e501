using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class FontOptions
    {
        /// <summary>
        /// A colour as WPF reads it, e.g. "#FF1E88E5" or "Black".
        /// </summary>
        [ProtoMember(1)]
        public string Foreground { get; set; }

        [ProtoMember(2)]
        public double FontSize { get; set; }
    }
}
