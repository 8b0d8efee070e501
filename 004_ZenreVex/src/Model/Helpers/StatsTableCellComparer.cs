using System.Collections.Generic;

namespace ZenreVex.Model.Helpers
{
    /// <summary>
    /// Reading order: by row, then by column.
    /// </summary>
    public class StatsTableCellComparer : IComparer<StatsTableCell>
    {
        public int Compare(StatsTableCell x, StatsTableCell y)
        {
            var byRow = x.Row.CompareTo(y.Row);
            return byRow != 0 ? byRow : x.Column.CompareTo(y.Column);
        }
    }
}
