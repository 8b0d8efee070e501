/*
 * One page of a popup, holding the items placed on it.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class StatPage
    {
        [ProtoMember(1)]
        public List<StatPageItem> StatPageItems { get; set; } = new List<StatPageItem>();
    }
}
