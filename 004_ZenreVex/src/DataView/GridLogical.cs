/*
 * Describes a WPF Grid as lists of column and row definitions plus children. AddColumns and
 * AddRows append identical definitions that share one minimum size. GetRootView turns each one
 * into a real definition on a new Grid, in list order. The child overrides add, remove and list
 * elements in that Grid's Children collection.
 */
using Common;
using ZenreVex.DataView.LogicalTree.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class GridLogical : FrameworkElementLogical
    {
        public List<ColumnDefinitionLogical> Columns = new List<ColumnDefinitionLogical>();
        public List<RowDefinitionLogical> Rows = new List<RowDefinitionLogical>();

        /// <summary>
        /// Appends rather than replaces, so calling it with 2 and then with 3 gives five columns; a
        /// count of 0 or less adds none.
        /// </summary>
        public void AddColumns(int count, double minWidth = 0)
        {
            for (var i = 0; i < count; i++)
            {
                Columns.Add(new ColumnDefinitionLogical
                {
                    MinWidth = minWidth
                });
            }
        }

        public void AddRows(int count, double minHeight = 0)
        {
            for (var i = 0; i < count; i++)
            {
                Rows.Add(new RowDefinitionLogical
                {
                    MinHeight = minHeight
                });
            }
        }

        /// <summary>
        /// Only definitions are set up here; no child elements are added.
        /// </summary>
        public override FrameworkElement GetRootView()
        {
            var grid = new Grid();

            Columns.ForEach(x => grid.ColumnDefinitions.Add(x.ToColumnDefinition()));
            Rows.ForEach(x => grid.RowDefinitions.Add(x.ToRowDefinition()));

            return grid;
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as Grid).Children.Add(child);
        }

        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as Grid).Children.Remove(child);
        }

        /// <summary>
        /// Cast fails during enumeration if any child is not a FrameworkElement.
        /// </summary>
        public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            return (rootView as Grid).Children.Cast<FrameworkElement>();
        }
    }
}
