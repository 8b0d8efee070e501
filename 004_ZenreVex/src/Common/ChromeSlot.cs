/*
 * Records an element's current and initial layout rectangles and indexes, and converts the drift
 * between the two rectangles into a margin that moves the element without resizing it.
 */
using System.Diagnostics;
using System.Windows;

namespace ZenreVex.Common
{
    public class ChromeSlot
    {
        public Rect Bounds;
        public Rect InitialBounds;
        public int InitialIndex;
        
        public int CurrentIndex;
        public bool IsDragInitiatorSlot;

        public FrameworkElement Item;
        
        public Point BoundsCenter
        {
            [DebuggerStepThrough]
            get { return new Point(Bounds.X + Bounds.Width/2, Bounds.Y + Bounds.Height/2); }
        }

         [DebuggerStepThrough]
        public Thickness GetMarginFromInitialBounds()
        {
            var boundDiff = Bounds.Location - InitialBounds.Location;
            // Equal and opposite left/right and top/bottom values shift the element while keeping
            // its size: Bounds at (110,20) and InitialBounds at (100,20) give a difference of
            // (10,0) and Thickness(10,0,-10,0).
            return new Thickness(boundDiff.X, boundDiff.Y, -boundDiff.X, -boundDiff.Y);
        }
    }
}
