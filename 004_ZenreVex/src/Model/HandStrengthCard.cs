using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A hand-strength condition as the editor builds it: cells joined in order by operators, so
    /// Operators[i] stands between Cells[i] and Cells[i + 1].
    /// </summary>
    [ProtoContract]
    public class HandStrengthCard
    {
        [ProtoMember(1)]
        public List<HandStrengthCardCell> Cells { get; set; } = new List<HandStrengthCardCell>();

        [ProtoMember(2)]
        public List<HandStrengthCardOperator> Operators { get; set; } = new List<HandStrengthCardOperator>();

        public bool IsEmpty => Cells.Count == 0;
    }

    [ProtoContract]
    public class HandStrengthCardOperator
    {
        [ProtoMember(1, IsRequired = true)]
        public HandStrengthOperators Operator { get; set; }
    }

    public enum HandStrengthOperators
    {
        And,
        Or
    }
}
