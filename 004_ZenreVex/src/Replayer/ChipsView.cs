/*
 * Lays out and draws chip heaps. MeasureOverride sizes the element from the number of heaps and
 * the tallest heap, and OnRender draws each heap up from the bottom of that measured size. Because
 * of this, setting Chips invalidates both measure and visual.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Draws heaps of chips side by side, each heap growing upwards, a chip a disc.
    /// </summary>
    public class ChipsView : FrameworkElement
    {
        /// <summary>
        /// Each chip above the first raises its heap by this share of the chip width, for example 3
        /// units at the default width of 20.
        /// </summary>
        private const double ChipThicknessToWidth = 0.15;

        private List<List<ReplayerChip>> _chips = new List<List<ReplayerChip>>();

        public double ChipWidth { get; set; } = 20;

        public List<List<ReplayerChip>> Chips
        {
            get { return _chips; }
            set
            {
                // Null is stored as an empty list, so measuring and drawing need no null checks.
                _chips = value ?? new List<List<ReplayerChip>>();
                InvalidateMeasure();
                InvalidateVisual();
            }
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            int maxInHeap = 0;
            foreach (var heap in _chips)
                maxInHeap = System.Math.Max(maxInHeap, heap.Count);
            // For example, 3 heaps with the tallest holding 5 chips, at width 20, give 60 wide and
            // 20 + 4 × 3 = 32 high; no chips give zero height.
            return new Size(_chips.Count * ChipWidth, maxInHeap == 0 ? 0 : ChipWidth + (maxInHeap - 1) * ChipWidth * ChipThicknessToWidth);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Drawing up from the desired height puts all heaps on one baseline.
            double bottom = DesiredSize.Height;
            for (int heapIndex = 0; heapIndex < _chips.Count; heapIndex++)
            {
                for (int i = 0; i < _chips[heapIndex].Count; i++)
                {
                    // Each chip is drawn higher and after the one below it, so the top chip of a
                    // heap is painted last, over the others.
                    var rect = new Rect(heapIndex * ChipWidth, bottom - ChipWidth - i * ChipWidth * ChipThicknessToWidth, ChipWidth, ChipWidth);
                    drawingContext.DrawEllipse(Brushes.Goldenrod, new Pen(Brushes.DarkGoldenrod, 1), new Point(rect.X + ChipWidth / 2, rect.Y + ChipWidth / 2), ChipWidth / 2, ChipWidth / 2);
                }
            }
        }
    }
}
