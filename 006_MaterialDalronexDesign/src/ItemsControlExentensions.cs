using System.Windows;
using System.Windows.Controls;

namespace MaterialDalronexDesign
{
    public static class ItemsControlExentensions
    {
        /// <summary>
        /// True while an items control reorders its items, so the selection changes that the move
        /// causes animate only the selection marker.
        /// </summary>
        public static readonly DependencyProperty IsMovingItemProperty =
            DependencyProperty.RegisterAttached("IsMovingItem", typeof(bool), typeof(ItemsControlExentensions), new PropertyMetadata(false));

        public static bool GetIsMovingItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMovingItemProperty);
        }

        public static void SetIsMovingItem(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMovingItemProperty, value);
        }

        /// <summary>
        /// Hands a finished drag to the control; an items control that is no IMaterialItemsControl
        /// is left as it is.
        /// </summary>
        public static void MoveItem(this ItemsControl itemsControl, int fromIndex, int toIndex, Rect finalSlotBounds)
        {
            (itemsControl as IMaterialItemsControl)?.MoveItem(fromIndex, toIndex, finalSlotBounds);
        }
    }
}
