using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// One row of expected actions on a street of a filter, in the order they are made.
    /// </summary>
    [ProtoContract]
    public class ActionInFilterRow
    {
        [ProtoMember(1)]
        public List<ActionInFilter> Actions { get; set; } = new List<ActionInFilter>();
    }
}
