/*
 * A Grid that ignores row and column sizes and stacks its rows top to bottom, placing each row's
 * children left to right at their own desired widths. MeasureOverride sorts the children into a
 * row-by-column table of lists, kept in itemPositions. It sizes the panel to the widest row and
 * the sum of the row heights. ArrangeOverride reuses that table, so it depends on a measure pass
 * with the same row and column definitions having run first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common {
    public class StackingGrid : Grid {
        private List<UIElement>[][] itemPositions;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size MeasureOverride(Size constraint) {
            // The table is rebuilt on every measure, so children added or moved since the last
            // pass are picked up.
            itemPositions = new List<UIElement>[RowDefinitions.Count][];
            for (int i = 0; i < RowDefinitions.Count; i++)
                itemPositions[i] = new List<UIElement>[ColumnDefinitions.Count];
            Size infiniteSize = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (UIElement child in Children) {
                // Measuring with infinite space gives each child its natural size, unconstrained
                // by its cell or by the panel's constraint.
                child.Measure(infiniteSize);
                int row = GetRow(child);
                int column = GetColumn(child);
                // Out-of-range indices are clamped into the last row or column: Grid.Row 5 with
                // three rows lands in row 2.
                if (row >= RowDefinitions.Count)
                    row = RowDefinitions.Count - 1;
                if (column >= ColumnDefinitions.Count)
                    column = ColumnDefinitions.Count - 1;
                // A cell's list is created by its first child, and later children are appended in
                // Children order.
                List<UIElement> cellElems = itemPositions[row][column];
                if (cellElems != null)
                    cellElems.Add(child);
                else
                    itemPositions[row][column] = new List<UIElement> { child };
            }
            Size desiredSize = new Size();
            for (int rowId = 0; rowId < RowDefinitions.Count; rowId++) {
                Size rowSize = new Size();
                for (int columnId = 0; columnId < ColumnDefinitions.Count; columnId++) {
                    List<UIElement> elems = itemPositions[rowId][columnId];
                    if (elems != null) {
                        // A cell holding several children counts the widths of all of them, as
                        // ArrangeOverride places every child side by side.
                        rowSize.Width += elems.Sum(x => x.DesiredSize.Width);
                        // A row's height is its tallest child.
                        rowSize.Height = Math.Max(rowSize.Height, elems.MaxOrDefault(x => x.DesiredSize.Height));
                    }
                }

                // Example: row 0 holds children 40 and 60 wide and 20 tall, and row 1 one child 80
                // wide and 30 tall. Then the desired size is 100 by 50.
                desiredSize.Width = Math.Max(desiredSize.Width, rowSize.Width);
                desiredSize.Height += rowSize.Height;
            }
            return desiredSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override Size ArrangeOverride(Size arrangeSize) {
            double currentY = 0, resultWidth = 0;
            for (int rowId = 0; rowId < RowDefinitions.Count; rowId++) {
                // Flattens the row's cells in column order, skipping empty cells, so all of column
                // 0's children come before column 1's.
                IEnumerable<UIElement> rowArrangeElems = itemPositions[rowId].NotNull().SelectMany(x => x).NotNull();
                Size rowSize = new Size(0, rowArrangeElems.MaxOrDefault(x => x.DesiredSize.Height));
                // A row whose tallest child has zero height takes no vertical space and arranges
                // none of its children.
                if (rowSize.Height > 0) {
                    foreach (UIElement elem in rowArrangeElems) {
                        // Each child gets the full row height but only its own desired width, and
                        // x advances by that width, which matches the widths summed in
                        // MeasureOverride.
                        elem.Arrange(new Rect(rowSize.Width, currentY, elem.DesiredSize.Width, rowSize.Height));
                        rowSize.Width += elem.DesiredSize.Width;
                    }
                    currentY += rowSize.Height;
                    resultWidth = Math.Max(resultWidth, rowSize.Width);
                }
            }
            // The result is the content's extent, not arrangeSize, which is never read.
            return new Size(resultWidth, currentY);
        }
    }
}
