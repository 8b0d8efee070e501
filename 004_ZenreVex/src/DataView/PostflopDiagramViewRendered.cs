using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common;
using ZenreVex.Common.Controls.AttachedEvents;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Draws a postflop diagram's cells as one bar of segments, each in its group's colour, left to
    /// right (or top to bottom when vertical), with the share of weak hands over it when shown.
    /// Tells DrawnElementMouseEvents which segment lies under the mouse.
    /// </summary>
    public class PostflopDiagramViewRendered : FrameworkElement, IDrawnElementsHost
    {
        private readonly PostflopDiagramViewLogical _logical;
        private readonly BrushCache _brushCache;

        public PostflopDiagramViewRendered(PostflopDiagramViewLogical logical, BrushCache brushCache)
        {
            _logical = logical;
            _brushCache = brushCache;
        }

        private bool IsVertical => _logical.Cells.Count > 0 && _logical.Cells[0].IsVertical;

        /// <summary>
        /// At least 16 across; the length comes from the minimum sizes.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            return new Size(16, 16);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            foreach (var cell in _logical.Cells)
            {
                var rect = IsVertical
                    ? new Rect(0, cell.Offset * ActualHeight, ActualWidth, cell.Share * ActualHeight)
                    : new Rect(cell.Offset * ActualWidth, 0, cell.Share * ActualWidth, ActualHeight);
                drawingContext.DrawRectangle(_brushCache.GetBrush(cell.FilterGroup.Color), null, rect);
            }

            if (_logical.ShowWeakHandsPercent && _logical.Cells.Count > 0)
            {
                var text = new FormattedText(_logical.WeakHandsPercent.ToString(CultureInfo.InvariantCulture) + "%", CultureInfo.InvariantCulture,
                    FlowDirection.LeftToRight, new Typeface(SystemFonts.MessageFontFamily, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal),
                    10, Brushes.White, VisualTreeHelper.GetDpi(this).PixelsPerDip);
                drawingContext.DrawText(text, new Point((ActualWidth - text.Width) / 2, (ActualHeight - text.Height) / 2));
            }
        }

        public object GetDrawnElementAt(Point point)
        {
            var along = IsVertical ? point.Y / ActualHeight : point.X / ActualWidth;
            return _logical.Cells.FirstOrDefault(x => along >= x.Offset && along < x.Offset + x.Share);
        }
    }
}
