using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Config;

namespace ZenreVex.Hud.Helpers
{
    /// <summary>
    /// Dragging HUD panels: a drag is published as a fraction of the table's client area, so each
    /// table (and the replayer) moves its own panels by the same share of its size.
    /// </summary>
    public static class HudMovingHelper
    {
        /// <summary>
        /// The panel can be dragged with the left mouse button inside the HUD's grid while the HUD
        /// is not locked; handler gets each drag when the button is released.
        /// </summary>
        public static void BindToMovingEvents(FrameworkElement element, MovingHelper.MovedEventHandler handler)
        {
            MovingHelper.SetMoveByLeftMouse(element, true);
            MovingHelper.SetContainerType(element, MovingHelper.ContainerTypes.Grid);
            MovingHelper.SetCondition(element, () => !ConfigHudGeneral.I.IsHudLocked);
            MovingHelper.SetEnabled(element, true);
            MovingHelper.AddMovedHandler(element, handler);
        }

        /// <summary>
        /// A drag of 40 on an area 800 wide gives 0.05.
        /// </summary>
        public static Point GetDeltaRelativeSize(Rect area, Point delta)
        {
            return new Point(delta.X / area.Width, delta.Y / area.Height);
        }

        public static void ShiftByRelativeDelta(FrameworkElement element, Rect area, Point relativeDelta)
        {
            element.ShiftMargin(area.Width * relativeDelta.X, area.Height * relativeDelta.Y);
        }

        /// <summary>
        /// Whether the panel sticks out of the grid it lies in.
        /// </summary>
        public static bool IsOutParentGrid(FrameworkElement element)
        {
            var grid = FindParentGrid(element);
            return grid != null && GetShiftIntoGrid(element, grid) != new Vector();
        }

        /// <summary>
        /// Moves the panel back inside its grid and gives that move as a fraction of area.
        /// </summary>
        public static Point ShiftToVisibleArea(FrameworkElement element, Rect area)
        {
            var grid = FindParentGrid(element);
            if (grid == null)
                return new Point();

            var shift = GetShiftIntoGrid(element, grid);
            element.ShiftMargin(shift.X, shift.Y);
            return GetDeltaRelativeSize(area, new Point(shift.X, shift.Y));
        }

        private static Vector GetShiftIntoGrid(FrameworkElement element, Grid grid)
        {
            var left = Math.Max(0, Math.Min(element.Margin.Left, grid.ActualWidth - element.ActualWidth));
            var top = Math.Max(0, Math.Min(element.Margin.Top, grid.ActualHeight - element.ActualHeight));
            return new Vector(left - element.Margin.Left, top - element.Margin.Top);
        }

        private static Grid FindParentGrid(DependencyObject element)
        {
            for (var parent = VisualTreeHelper.GetParent(element); parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is Grid grid)
                    return grid;
            }

            return null;
        }
    }
}
