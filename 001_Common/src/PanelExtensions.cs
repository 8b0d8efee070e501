/*
 * Helpers for WPF panels: one reads the scale of a panel's transform, and the others add children
 * and return the child or the panel so that calls can be chained.
 */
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
            // A layout ScaleTransform wins over a render one; a TransformGroup is not a
            // ScaleTransform, so a scale inside a group gives null.
            var scale = panel.LayoutTransform as ScaleTransform ?? panel.RenderTransform as ScaleTransform;
            if (scale == null)
                return null;
            return new Point(scale.ScaleX, scale.ScaleY);
        }

        public static T AddChild<T>(this Panel panel, T child) where T : UIElement
        {
            panel.Children.Add(child);
            return child;
        }

        public static TextBlock AddTextBlock(this Panel panel, string text)
        {
            return panel.AddChild(new TextBlock { Text = text });
        }

        /// <summary>
        /// Children are added in the order given, and the same panel comes back so that building a
        /// tree can continue in one expression.
        /// </summary>
        public static T WithChildren<T>(this T panel, params UIElement[] children) where T : Panel
        {
            foreach (var child in children)
                panel.Children.Add(child);
            return panel;
        }
    }
}
