using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// Border that clips its child to the rounded inner edge, so content does not stick out of
    /// the corners.
    /// </summary>
    public class ClippingBorder : Border
    {
        protected override void OnRender(DrawingContext dc)
        {
            var child = Child;
            if (child != null)
            {
                // The child is arranged inside the border line, so the radius shrinks by half of it.
                var radius = Math.Max(0.0, CornerRadius.TopLeft - BorderThickness.Left * 0.5);
                child.Clip = new RectangleGeometry(new Rect(child.RenderSize), radius, radius);
            }
            base.OnRender(dc);
        }
    }
}
