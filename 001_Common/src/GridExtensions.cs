using System.Windows;
using System.Windows.Controls;

namespace Common
{
    /// <summary>
    /// Builds a Grid in code: rows, columns and children placed in their cells.
    /// </summary>
    public static class GridExtensions
    {
        public static Grid AddColumn(this Grid grid, GridUnitType unitType = GridUnitType.Star, double value = 1)
        {
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(value, unitType) });
            return grid;
        }

        public static Grid AddRow(this Grid grid, GridUnitType unitType = GridUnitType.Star, double value = 1)
        {
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(value, unitType) });
            return grid;
        }

        public static Grid AddRows(this Grid grid, int count)
        {
            for (var i = 0; i < count; i++)
                grid.AddRow();
            return grid;
        }

        public static Grid AddRowAutoHeight(this Grid grid)
        {
            return grid.AddRow(GridUnitType.Auto);
        }

        public static Grid AddRowsAutoHeight(this Grid grid, int count)
        {
            for (var i = 0; i < count; i++)
                grid.AddRowAutoHeight();
            return grid;
        }

        /// <summary>
        /// Puts the child in the cell at column and row, spanning columnSpan and rowSpan cells; a
        /// zIndex other than 0 sets its Panel.ZIndex.
        /// </summary>
        public static T AddChild<T>(this Grid grid, T child, int column = 0, int row = 0, double zIndex = 0, int columnSpan = 1, int rowSpan = 1)
            where T : UIElement
        {
            Grid.SetColumn(child, column);
            Grid.SetRow(child, row);
            Grid.SetColumnSpan(child, columnSpan);
            Grid.SetRowSpan(child, rowSpan);
            if (zIndex != 0)
                Panel.SetZIndex(child, (int)zIndex);
            grid.Children.Add(child);
            return child;
        }
    }
}
