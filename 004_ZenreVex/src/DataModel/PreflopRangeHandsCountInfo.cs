/*
 * Summarizes a list of preflop cell infos into an average weighted count and an emptiness flag,
 * both computed once in the constructor.
 */
using ZenreVex.Poker.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

#nullable disable
namespace ZenreVex.DataModel
{
  public class PreflopRangeHandsCountInfo
  {
    public List<PreflopCellHandsCountInfo> Cells;
    private readonly double _averageWieghtedCellCount;

    public PreflopRangeHandsCountInfo(List<PreflopCellHandsCountInfo> cells)
    {
            Cells = cells;
            // Only cells with hands add to the sum, but the divisor counts every cell: two
            // hand-holding cells weighted 1.5 and 0.5 among four total give 2 / 4 = 0.5. An empty
            // list gives 0 / 0, which is NaN.
            _averageWieghtedCellCount = cells.Where<PreflopCellHandsCountInfo>((Func<PreflopCellHandsCountInfo, bool>) (x => x.HasHands)).Sum<PreflopCellHandsCountInfo>((Func<PreflopCellHandsCountInfo, double>) (x => x.WeightedHandsCount)) / (double) cells.Count;
            // All returns true for an empty list, so an empty list is reported as empty.
            IsEmpty = cells.All<PreflopCellHandsCountInfo>((Func<PreflopCellHandsCountInfo, bool>) (x =>
      {
            return !x.HasHands;
        }));
    }

    public bool IsEmpty { get; }

    public double AverageWeightedCellCount => _averageWieghtedCellCount;
  }
}
