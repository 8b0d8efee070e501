using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.DataView;

namespace ZenreVex.Poker.Entities
{
    /// <summary>
    /// A Hold'em preflop range: the cells of the 13x13 grid it holds.
    /// </summary>
    [ProtoContract]
    public class PreflopRangeHoldem
    {
        [ProtoMember(1)]
        public bool[] Range = new bool[169];

        public bool IsEmpty => !Range.Any(x => x);

        public void AddHandNumber(int cellNmb)
        {
            Range[cellNmb] = true;
        }

        /// <summary>
        /// The cells as text, e.g. "AA,AKs".
        /// </summary>
        public string ToRangeString()
        {
            return string.Join(",", Enumerable.Range(0, Range.Length).Where(x => Range[x]).Select(PreflopDiagramHelper.ToPreflopCellAbbr));
        }

        public override bool Equals(object obj)
        {
            var other = obj as PreflopRangeHoldem;
            return other != null && PreflopRangeHelper.AreRangesEqual(Range, other.Range);
        }

        public override int GetHashCode()
        {
            return Range.Count(x => x);
        }
    }

    /// <summary>
    /// A named group of preflop cells.
    /// </summary>
    [ProtoContract]
    public class PreflopRangeGroup
    {
        [ProtoMember(1)]
        public string Name;

        [ProtoMember(2)]
        public PreflopRangeHoldem Range = new PreflopRangeHoldem();
    }

    /// <summary>
    /// One cell of the Hold'em preflop grid.
    /// </summary>
    public class PreflopRangeCellHoldem
    {
        public int CellNmb;

        public override string ToString()
        {
            return PreflopDiagramHelper.ToPreflopCellAbbr(CellNmb);
        }
    }
}
