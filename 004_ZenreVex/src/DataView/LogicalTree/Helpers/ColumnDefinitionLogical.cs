using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView.LogicalTree.Helpers
{
    /// <summary>
    /// A grid column as GridLogical describes it; sized to its content.
    /// </summary>
    public class ColumnDefinitionLogical
    {
        public double MinWidth;

        public ColumnDefinition ToColumnDefinition()
        {
            return new ColumnDefinition { Width = GridLength.Auto, MinWidth = MinWidth };
        }
    }

    /// <summary>
    /// A grid row as GridLogical describes it; sized to its content.
    /// </summary>
    public class RowDefinitionLogical
    {
        public double MinHeight;

        public RowDefinition ToRowDefinition()
        {
            return new RowDefinition { Height = GridLength.Auto, MinHeight = MinHeight };
        }
    }
}
