using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// A hand-strength condition as the editor builds it: a card holds cells and nested cards,
    /// which are joined in order (its cells, then its cards) by its operators, so Operators[i]
    /// stands between the i-th and the (i + 1)-th of them.
    /// </summary>
    [ProtoContract]
    public class HandStrengthCard
    {
        [ProtoMember(1)]
        public List<HandStrengthCardCell> Cells { get; set; } = new List<HandStrengthCardCell>();

        [ProtoMember(2)]
        public List<HandStrengthCardOperator> Operators { get; set; } = new List<HandStrengthCardOperator>();

        [ProtoMember(3)]
        public List<HandStrengthCard> Cards { get; set; } = new List<HandStrengthCard>();

        public bool IsEmpty => Cells.Count == 0 && Cards.TrueForAll(x => x.IsEmpty);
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
