using System;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A colour the user marks players with; a null Color stands for "no marker".
    /// </summary>
    [ProtoContract]
    public class ColorMarker
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public string Color { get; set; }

        [ProtoMember(3)]
        public string Description { get; set; }

        /// <summary>
        /// Players with this marker count as regulars.
        /// </summary>
        [ProtoMember(4)]
        public bool IsReg { get; set; }
    }
}
