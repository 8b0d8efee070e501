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

        /// <summary>
        /// The preflop diagram also takes the hands that were only opportunities.
        /// </summary>
        [ProtoMember(4)]
        public bool BuildSecondDiagram { get; set; }

        /// <summary>
        /// The hand-strength groups the postflop diagram splits the hands into, by game.
        /// </summary>
        [ProtoMember(5)]
        public List<int> PostflopGroupsIdsHoldem { get; set; } = new List<int>();

        [ProtoMember(6)]
        public List<int> PostflopGroupsIdsOmaha { get; set; } = new List<int>();

        public List<int> GetPostflopGroupsIdsHoldem()
        {
            return PostflopGroupsIdsHoldem;
        }

        public List<int> GetPostflopGroupsIdsOmaha()
        {
            return PostflopGroupsIdsOmaha;
        }
    }
}
