using System.Windows;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// Interface for item controls that can move items
    /// </summary>
    public interface IMaterialItemsControl
    {
        /// <summary>
        /// Called when drag operation is ready to drop
        /// </summary>
        void MoveItem(int fromIndex, int toIndex, Rect finalSlotBounds);
    }
}
