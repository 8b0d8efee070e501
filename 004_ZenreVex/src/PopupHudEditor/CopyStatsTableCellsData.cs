using System.Collections.Generic;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Cells copied (or cut) to the editor's clipboard: moved to start at (0,0), with the table
    /// and the column and row they came from.
    /// </summary>
    public class CopyStatsTableCellsData
    {
        public CopyStatsTableCellsData(List<StatsTableCell> cells, bool toCut, StatsTableViewModel table, int minColumn, int minRow)
        {
            Cells = cells;
            ToCut = toCut;
            Table = table;
            MinColumn = minColumn;
            MinRow = minRow;
        }

        public List<StatsTableCell> Cells { get; }

        public bool ToCut { get; }

        public StatsTableViewModel Table { get; }

        public int MinColumn { get; }

        public int MinRow { get; }
    }
}
