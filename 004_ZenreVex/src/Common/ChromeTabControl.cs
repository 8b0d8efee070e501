/*
 * Reorders tabs by moving one entry within the bound ItemsSource list, so the list change drives
 * the reordering on screen.
 */
using System.Collections;
using System.Diagnostics;
using System.Windows;


namespace ZenreVex.Common
{
    public class ChromeTabControl : MaterialDalronexDesign.MaterialTabControl
    {
        [DebuggerStepThrough]
        public void MoveTab(int fromIndex, int toIndex)
        {
            if (toIndex == fromIndex)
                return;

            if (Items.Count == 0)
                return;

            // Nothing moves unless ItemsSource implements IList. The entry is removed first, so
            // toIndex counts positions in the shortened list: for [A,B,C], MoveTab(0,2) gives
            // [B,C,A].
            if (ItemsSource is IList items)
            {
                var selectedItem = items[fromIndex];

                items.RemoveAt(fromIndex);
                items.Insert(toIndex, selectedItem);
            }
        }
    }
}
