using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public static class StatsTableBorderHelper
    {
        /// <summary>
        /// The border of one cell of a block of cells that gets an outline: a side has the
        /// options' width where no other cell of the block lies beyond it, zero inside the block.
        /// </summary>
        public static Thickness GetBorderThickness(StatsTableCellViewModel cell, IEnumerable<StatsTableCellViewModel> cells, BorderOptions borderOptions)
        {
            var others = cells.Where(x => x != cell).ToList();
            bool RowsMeet(StatsTableCellViewModel x) => x.Row < cell.Row + cell.RowSpan && cell.Row < x.Row + x.RowSpan;
            bool ColumnsMeet(StatsTableCellViewModel x) => x.Column < cell.Column + cell.ColumnSpan && cell.Column < x.Column + x.ColumnSpan;

            var left = !others.Any(x => x.Column + x.ColumnSpan == cell.Column && RowsMeet(x));
            var top = !others.Any(x => x.Row + x.RowSpan == cell.Row && ColumnsMeet(x));
            var right = !others.Any(x => x.Column == cell.Column + cell.ColumnSpan && RowsMeet(x));
            var bottom = !others.Any(x => x.Row == cell.Row + cell.RowSpan && ColumnsMeet(x));

            return ThicknessHelper.Create(left, top, right, bottom).Multiply(borderOptions?.EdgeValue ?? 0);
        }
    }
}
