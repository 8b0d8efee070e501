using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The colour a cell's text takes while the cell's stat lies in Range.
    /// </summary>
    [ProtoContract]
    public class ColorRange
    {
        [ProtoMember(1)]
        public Range Range { get; set; } = Range.ZeroToInf;

        /// <summary>
        /// A colour as WPF reads it, e.g. "#FF1E88E5".
        /// </summary>
        [ProtoMember(2)]
        public string Color { get; set; }
    }
}
