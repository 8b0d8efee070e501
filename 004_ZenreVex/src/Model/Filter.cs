using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class Filter : MultiEntity
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public Dictionary<HandOptionParameters, double> HandOptions { get; set; } = new Dictionary<HandOptionParameters, double>();

        [ProtoMember(3)]
        public bool IsAutoDescriptionHidden { get; set; }
    }
}
