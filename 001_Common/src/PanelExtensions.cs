using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common
{
    public static class PanelExtensions
    {
        /// <summary>
        /// The X and Y scale of the panel's layout (or else render) ScaleTransform; null when it
        /// has none.
        /// </summary>
        public static Point? GetScaleTransform(this Panel panel)
        {
            var scale = panel.LayoutTransform as ScaleTransform ?? panel.RenderTransform as ScaleTransform;
            if (scale == null)
                return null;
            return new Point(scale.ScaleX, scale.ScaleY);
        }
    }
}
