using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// One row of expected actions on a street of a filter, in the order they happen.
    /// </summary>
    [ProtoContract]
    public class ActionInFilterRow
    {
        [ProtoMember(1)]
        public List<ActionInFilter> Actions = new List<ActionInFilter>();
    }
}
