using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Several accounts that the user knows to be one player, shown under one name.
    /// </summary>
    [ProtoContract]
    public class PlayerAlias : MultiEntity
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public List<NicknameRoom> Players { get; set; } = new List<NicknameRoom>();
    }
}
