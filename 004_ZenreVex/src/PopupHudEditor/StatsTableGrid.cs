using System;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The grid that holds a stats table's cell views in the editor: as many rows and columns,
    /// sized to their cells, as its cells (Grid.Row, Grid.Column and their spans) cover; a cell
    /// redraws it when its span changes.
    /// </summary>
    public class StatsTableGrid : Grid
    {
        protected override Size MeasureOverride(Size constraint)
        {
            int rows = 0, columns = 0;
            foreach (UIElement child in InternalChildren)
            {
                rows = Math.Max(rows, GetRow(child) + GetRowSpan(child));
                columns = Math.Max(columns, GetColumn(child) + GetColumnSpan(child));
            }

            while (RowDefinitions.Count < rows)
                RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            while (RowDefinitions.Count > rows)
                RowDefinitions.RemoveAt(rows);
            while (ColumnDefinitions.Count < columns)
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            while (ColumnDefinitions.Count > columns)
                ColumnDefinitions.RemoveAt(columns);
            return base.MeasureOverride(constraint);
        }
    }
}
