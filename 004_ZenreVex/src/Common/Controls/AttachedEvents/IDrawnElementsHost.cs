using System.Windows;

namespace ZenreVex.Common.Controls.AttachedEvents
{
    /// <summary>
    /// An element that draws parts of its own and tells which one lies under a point.
    /// </summary>
    public interface IDrawnElementsHost
    {
        /// <summary>
        /// The part at the point (in the element's coordinates); null over none.
        /// </summary>
        object GetDrawnElementAt(Point point);
    }
}
