/*
 * Immutable-weight record for one preflop range cell: the cell, its raw hand count and a weighted
 * count fixed at construction.
 */
using ZenreVex.Poker.Entities;

namespace ZenreVex.DataModel
{
  public class PreflopCellHandsCountInfo
  {
    public int HandsCount;
    public PreflopRangeCellHoldem Cell;
    private readonly double _weightedHandsCount;

    public PreflopCellHandsCountInfo(PreflopRangeCellHoldem cell, int handsCount, double weightedHandsCount)
    {
      Cell = cell;
      HandsCount = handsCount;
      _weightedHandsCount = weightedHandsCount;
    }

    /// <summary>
    /// Only the raw count decides this; a cell with zero hands but a nonzero weight still counts as
    /// empty.
    /// </summary>
    public bool HasHands => HandsCount > 0;

    public double WeightedHandsCount => _weightedHandsCount;

    public override string ToString()
    {
      return string.Format("{0}: {1}", (object) Cell, (object) HandsCount);
    }
  }
}
