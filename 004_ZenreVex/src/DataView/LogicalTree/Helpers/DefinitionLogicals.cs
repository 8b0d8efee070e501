using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView.LogicalTree.Helpers
{
    /// <summary>
    /// A grid column as a GridLogical describes it: auto width with a minimum.
    /// </summary>
    public class ColumnDefinitionLogical
    {
        public double MinWidth;
        public GridLength Width = GridLength.Auto;

        public ColumnDefinition ToColumnDefinition()
        {
            return new ColumnDefinition { MinWidth = MinWidth, Width = Width };
        }
    }

    public class RowDefinitionLogical
    {
        public double MinHeight;
        public GridLength Height = GridLength.Auto;

        public RowDefinition ToRowDefinition()
        {
            return new RowDefinition { MinHeight = MinHeight, Height = Height };
        }
    }

    /// <summary>
    /// Gives a shown element the popup its cell is assigned.
    /// </summary>
    public interface IAssignPopupHelper
    {
        void AssignPopup(FrameworkElement element);
    }
}
