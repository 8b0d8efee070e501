/*
 * Lays out child elements either as one vertical stack or as horizontal rows that wrap, and lets
 * the user reorder them by dragging. Measure works out the row count, the tallest item and the
 * visible child count. Arrange reuses those fields, spreads spare width over the columns and moves
 * the row holding the selected child to the bottom line. A drag begins when the StartDragEvent
 * behaviour fires for a child. Mouse moves then shift that child with a margin and animate
 * neighbours past it through a list of ChromeSlot records. On release the item settles into its
 * slot, the parent ItemsControl is asked to move the item, and all margins are cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using MaterialDalronexDesign;
using ExponentialEase = System.Windows.Media.Animation.ExponentialEase;

namespace ZenreVex.Common
{
    /// <summary>
    /// Drag state lives in the underscore fields below and only means something between StartDrag
    /// and the end of the drop animation. Layout state is written by MeasureOverride and read by
    /// the arrange methods, so arrange must follow a measure.
    /// </summary>
    public class ChromePanel : Panel
    {
        /// <summary>
        /// Per-child records built when a drag starts. The swap methods move entries so that list
        /// order matches the current on-screen order, while each slot keeps the index and bounds it
        /// had at drag start.
        /// </summary>
        private List<ChromeSlot> _childrenLayoutSlots;

        private FrameworkElement _draggedItem;
        /// <summary>
        /// Panel coordinates of the mouse when the drag began. The dragged item's margin is always
        /// the distance from this point, not an accumulated sum.
        /// </summary>
        private Point _dragMouseStartPosition;
        /// <summary>
        /// Mouse position in the dragged item's own coordinates, that is, where inside the item it
        /// was grabbed. It is used to test whether the item's leading or trailing edge would leave
        /// the panel.
        /// </summary>
        private Point _dragItemToMouseOffset;

        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ChromePanel), new PropertyMetadata(Orientation.Horizontal));

        public Orientation Orientation
        {
            get { return (Orientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        /// <summary>
        /// Written by MeasureOverride and read during arrange: the number of wrapped rows (at least
        /// 1), the count of non-collapsed children, and the tallest content height, which every
        /// horizontal row uses as its height.
        /// </summary>
        private int _rowCount;
        private int _visibleChildCount;
        private double _maxItemHeight;
        /// <summary>
        /// _isDragging is true from StartDrag until release. _isAfterDrag stays true from release
        /// until the drop animation completes, so no new drag can start while children still carry
        /// drag margins.
        /// </summary>
        private bool _isDragging;
        /// <summary>
        /// Last mouse position that was applied; each move measures its delta from here. Early
        /// returns at the panel edges skip the update, so the next applied move's delta spans
        /// everything since the last accepted point.
        /// </summary>
        private Point _currentDragPosition;
        private bool _isAfterDrag;

        /// <summary>
        /// Hooks every newly added visual child into the drag-start behaviour so that each child
        /// can begin a reorder. Removed children are not touched here.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            if (visualAdded != null)
            {
                StartDragEvent.SetEnabled(visualAdded, true);
                StartDragEvent.AddDragInitiatedHandler(visualAdded, OnDragStart);
            }
        }

        /// <summary>
        /// Uses the preview (tunnelling) event so the panel still sees the release while the
        /// dragged child holds mouse capture and is the event target.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            if (_isDragging)
                OnDragEnded();
        }

        /// <summary>
        /// Forwards every move to the drag logic, which ignores it unless a drag is in progress.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            OnDragMouseMove(e.GetPosition(this));
        }

        /// <summary>
        /// Refuses to start while a drag or its drop animation is running, because slots and
        /// margins from that drag are still live. The sender is the child the handler was
        /// registered on.
        /// </summary>
        private void OnDragStart(object sender, RoutedEventArgs e)
        {
            if (_isDragging || _isAfterDrag)
                return;

            StartDrag(Mouse.GetPosition(this), sender as FrameworkElement);
        }

        /// <summary>
        /// Order matters here: the slots must be built before any margin changes, so that their
        /// bounds describe the undisturbed layout.
        /// </summary>
        private void StartDrag(Point mousePosition, FrameworkElement draggedItem)
        {
            _draggedItem = draggedItem;
            _childrenLayoutSlots = ConstructSlots(_draggedItem);
            // Capture keeps mouse messages coming once the pointer leaves the item's bounds.
            _draggedItem.CaptureMouse();

            // Raises the dragged item above its siblings, which stay at the default z-index, so it
            // draws over the ones it slides across. It is reset to 0 when the drop animation
            // finishes.
            Panel.SetZIndex(_draggedItem, 250);

            _dragMouseStartPosition = mousePosition;
            _dragItemToMouseOffset = TranslatePoint(_dragMouseStartPosition, _draggedItem);

            _currentDragPosition = _dragMouseStartPosition;

            _isDragging = true;
        }

        /// <summary>
        /// Releases capture and animates the dragged item from its current offset to the margin its
        /// slot reports. The reorder is only committed once that animation completes, through the
        /// context object.
        /// </summary>
        private void OnDragEnded()
        {
            var info = new DropAnimationContext() { panel = this };

            if (!_isDragging)
                return;

            // Set before leaving so that OnDragStart stays blocked until DropAnimationContext
            // clears it.
            _isAfterDrag = true;
            _isDragging = false;
            _draggedItem.ReleaseMouseCapture();

            // Exactly one slot was flagged at construction: the one for the item passed to
            // StartDrag. First throws if no slot matches.
            info.draggedSlot = _childrenLayoutSlots.First((x) => x.IsDragInitiatorSlot);

            AnimateMove(_draggedItem, info.draggedSlot.GetMarginFromInitialBounds()).Completed += new EventHandler(info.OnDropAnimationCompleted);
        }

        /// <summary>
        /// Moves the dragged item with the mouse along the panel's orientation. When an edge of the
        /// item sweeps over the centre of another slot during this move, that slot is swapped to
        /// the other side.
        /// </summary>
        private void OnDragMouseMove(Point mousePosition)
        {
            if (!_isDragging)
                return;

            if ((Mouse.LeftButton != MouseButtonState.Pressed))
                OnDragEnded();

            // Delta since the previous applied move. Its sign picks which edge of the item is
            // tested and which swap direction is used.
            double deltaX = (mousePosition.X - _currentDragPosition.X);
            double deltaY = (mousePosition.Y - _currentDragPosition.Y);
            // GetBounds adds the current margin to the layout slot, so these bounds are where the
            // item is drawn now, after earlier drag offsets.
            Rect draggedBounds = GetBounds(_draggedItem);
            Thickness newMargin = default(Thickness);

            if ((Orientation == Orientation.Horizontal))
            {
                // The left margin is the mouse displacement and the right margin its negation, so
                // the item shifts by that amount while left plus right stays zero. GetDesiredSize
                // subtracts both, so the measured width is unchanged. Example: start X 40 and
                // mouse at 70 give margin (30,0,-30,0).
                newMargin = new Thickness(mousePosition.X - _dragMouseStartPosition.X, 0, _dragMouseStartPosition.X - mousePosition.X, 0);

                // Stops before moving if the item's left edge (mouse minus grab offset) would
                // reach 0 or its right edge would reach the panel width. The margin and the last
                // position are then left as they were.
                if ((mousePosition.X - _dragItemToMouseOffset.X) <= 0)
                    return;

                if ((mousePosition.X + _draggedItem.ActualWidth - _dragItemToMouseOffset.X) >= ActualWidth)
                    return;

                var deviderRight = draggedBounds.TopRight.X;
                var deviderLeft = draggedBounds.X;

                // A slot swaps when its centre lies past the edge in the move direction but within
                // this move's reach. Example: right edge at 100, neighbour centre at 120, and a
                // move of +30 covers 100 < 120 <= 130, so the neighbour moves one list place
                // toward the start.
                foreach (var slot in _childrenLayoutSlots.Where((x) => !x.IsDragInitiatorSlot).ToList())
                {
                    if (deltaX > 0)
                    {
                        if ((deviderRight < slot.BoundsCenter.X) && (slot.BoundsCenter.X <= deviderRight + deltaX))
                            SwapSlotsOrderReverse(slot);
                    }
                    else if ((deviderLeft + deltaX <= slot.BoundsCenter.X) && (slot.BoundsCenter.X < deviderLeft))
                    {
                        // For a leftward or zero move the left edge is tested instead. A centre in
                        // [left + deltaX, left) is crossed, and that slot moves one place toward
                        // the end of the list.
                        SwapSlotsOrder(slot);
                    }
                }
            }
            else if ((Orientation == Orientation.Vertical))
            {
                // Vertical form of the horizontal step: the top margin is the displacement, the
                // bottom margin its negation, and the top and bottom panel edges bound the move.
                newMargin = new Thickness(0, mousePosition.Y - _dragMouseStartPosition.Y, 0, _dragMouseStartPosition.Y - mousePosition.Y);

                if ((mousePosition.Y - _dragItemToMouseOffset.Y) <= 0)
                    return;

                if ((mousePosition.Y + _draggedItem.ActualHeight - _dragItemToMouseOffset.Y) >= ActualHeight)
                    return;

                var deviderTop = draggedBounds.Y;
                var deviderBottom = draggedBounds.BottomRight.Y;

                // Same crossing rule as the horizontal branch, applied to slot centres on Y. The
                // bottom edge is tested for downward moves and the top edge otherwise.
                foreach (var slot in _childrenLayoutSlots.Where((x) => !x.IsDragInitiatorSlot).ToList())
                {
                    if (deltaY > 0)
                    {
                        if ((deviderBottom < slot.BoundsCenter.Y) && (slot.BoundsCenter.Y <= deviderBottom + deltaY))
                            SwapSlotsOrderReverseVertical(slot);
                    }
                    else if ((deviderTop + deltaY <= slot.BoundsCenter.Y) && (slot.BoundsCenter.Y < deviderTop))
                    {
                        SwapSlotsOrderVertical(slot);
                    }
                }
            }

            _draggedItem.Margin = newMargin;
            _currentDragPosition = mousePosition;
        }

        /// <summary>
        /// Snapshots every child in Children order, collapsed ones included. Both indexes start at
        /// the child's position and both bounds equal its current margin-adjusted layout slot. Only
        /// the child equal to draggedItem is flagged as the initiator.
        /// </summary>
        private List<ChromeSlot> ConstructSlots(FrameworkElement draggedItem)
        {
            var list = new List<ChromeSlot>();
            var I = 0;
            foreach (FrameworkElement child in Children)
            {
                list.Add(new ChromeSlot()
                {
                    InitialIndex = I,
                    CurrentIndex = I,
                    Bounds = GetBounds(child),
                    InitialBounds = GetBounds(child),
                    IsDragInitiatorSlot = (child.Equals(draggedItem)),
                    Item = child
                });

                I += 1;
            }

            return list;
        }

        /// <summary>
        /// Moves sourceSlot one place toward the end of the list, exchanging it with the slot after
        /// it, which is required to exist. The forward slot takes sourceSlot's old left edge and
        /// sourceSlot starts right after the forward slot's width. Example: source at X 0 and
        /// forward width 120 give forward at 0 and source at 120. Only sourceSlot's item is
        /// animated.
        /// </summary>
        private void SwapSlotsOrder(ChromeSlot sourceSlot)
        {
            sourceSlot.CurrentIndex++;
            var I = _childrenLayoutSlots.IndexOf(sourceSlot);
            var forwardSlot = _childrenLayoutSlots[I + 1];
            forwardSlot.CurrentIndex--;

            _childrenLayoutSlots.Remove(sourceSlot);
            _childrenLayoutSlots.Insert(I + 1, sourceSlot);

            var left = sourceSlot.Bounds.X;
            forwardSlot.Bounds = new Rect((left), forwardSlot.Bounds.Y, forwardSlot.Bounds.Width, forwardSlot.Bounds.Height);
            sourceSlot.Bounds = new Rect(left + forwardSlot.Bounds.Width, sourceSlot.Bounds.Y, sourceSlot.Bounds.Width, sourceSlot.Bounds.Height);

            AnimateMove(sourceSlot.Item, sourceSlot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Mirror of SwapSlotsOrder; it needs a slot before sourceSlot. sourceSlot takes that
        /// slot's left edge and the previous slot moves right by sourceSlot's width. Example:
        /// previous at X 0 and source width 80 give source at 0 and previous at 80.
        /// </summary>
        private void SwapSlotsOrderReverse(ChromeSlot sourceSlot)
        {
            sourceSlot.CurrentIndex--;

            var I = _childrenLayoutSlots.IndexOf(sourceSlot);
            var reverseSlot = _childrenLayoutSlots[I - 1];
            reverseSlot.CurrentIndex++;

            _childrenLayoutSlots.Remove(sourceSlot);
            _childrenLayoutSlots.Insert(I - 1, sourceSlot);

            var left1 = reverseSlot.Bounds.X;
            reverseSlot.Bounds = new Rect(left1 + sourceSlot.Bounds.Width, reverseSlot.Bounds.Y, reverseSlot.Bounds.Width, reverseSlot.Bounds.Height);
            sourceSlot.Bounds = new Rect((left1), sourceSlot.Bounds.Y, sourceSlot.Bounds.Width, sourceSlot.Bounds.Height);

            AnimateMove(sourceSlot.Item, sourceSlot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Vertical form of SwapSlotsOrder, using Y and heights in place of X and widths.
        /// </summary>
        private void SwapSlotsOrderVertical(ChromeSlot sourceSlot)
        {
            sourceSlot.CurrentIndex++;

            var I = _childrenLayoutSlots.IndexOf(sourceSlot);
            var forwardSlot = _childrenLayoutSlots[I + 1];
            forwardSlot.CurrentIndex--;

            _childrenLayoutSlots.Remove(sourceSlot);
            _childrenLayoutSlots.Insert(I + 1, sourceSlot);

            var top = sourceSlot.Bounds.Y;
            forwardSlot.Bounds = new Rect(forwardSlot.Bounds.X, top, forwardSlot.Bounds.Width, forwardSlot.Bounds.Height);
            sourceSlot.Bounds = new Rect(sourceSlot.Bounds.X, top + forwardSlot.Bounds.Height, sourceSlot.Bounds.Width, sourceSlot.Bounds.Height);

            AnimateMove(sourceSlot.Item, sourceSlot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Vertical form of SwapSlotsOrderReverse. It places sourceSlot at the previous slot's top
        /// and pushes that slot down by sourceSlot's height.
        /// </summary>
        private void SwapSlotsOrderReverseVertical(ChromeSlot sourceSlot)
        {
            sourceSlot.CurrentIndex--;

            var I = _childrenLayoutSlots.IndexOf(sourceSlot);
            var reverseSlot = _childrenLayoutSlots[I - 1];
            reverseSlot.CurrentIndex++;

            _childrenLayoutSlots.Remove(sourceSlot);
            _childrenLayoutSlots.Insert(I - 1, sourceSlot);

            var top = reverseSlot.Bounds.Y;
            reverseSlot.Bounds = new Rect(reverseSlot.Bounds.X, top + sourceSlot.Bounds.Height, reverseSlot.Bounds.Width, reverseSlot.Bounds.Height);
            sourceSlot.Bounds = new Rect(sourceSlot.Bounds.X, top, sourceSlot.Bounds.Width, sourceSlot.Bounds.Height);

            AnimateMove(sourceSlot.Item, sourceSlot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Climbs the visual tree from the element the mouse event came from until it reaches a
        /// direct child of this panel. Returns null if the walk runs off the top or the child is
        /// not a FrameworkElement.
        /// </summary>
        private FrameworkElement TryGetDraggableChild(MouseButtonEventArgs e)
        {
            var element = e.OriginalSource as DependencyObject;
            while (element != null) {
                if (Children.Contains(element as UIElement))
                    break;
                element = VisualTreeHelper.GetParent(element);
            }

            return element as FrameworkElement;
        }

        /// <summary>
        /// Layout slot position shifted by the element's left and top margin, with the slot's size
        /// kept. During a drag this follows the item's margin offset.
        /// </summary>
        private Rect GetBounds(FrameworkElement element)
        {
            var layoutSlot = LayoutInformation.GetLayoutSlot(element);
            return new Rect(layoutSlot.Left + element.Margin.Left, layoutSlot.Top + element.Margin.Top, layoutSlot.Width, layoutSlot.Height);
        }

        /// <summary>
        /// Animates an item's margin to newMargin over 250 ms with exponential ease-in-out, and
        /// returns the timeline so callers can attach Completed. FillBehavior.Stop releases the
        /// animated value when the animation ends. The end position therefore persists only as the
        /// local Margin that ApplyMargin, handed to Animate, writes.
        /// </summary>
        private AnimationTimeline AnimateMove(FrameworkElement item, Thickness newMargin)
        {
            var info = new MarginAnimationContext() { item = item, newMargin = newMargin };
            var animation = new ThicknessAnimation
            {
                To = info.newMargin,
                Duration = TimeSpan.FromMilliseconds(250),
                FillBehavior = FillBehavior.Stop,
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseInOut
                }
            };

            info.item.Animate(FrameworkElement.MarginProperty, animation, info.ApplyMargin);

            return animation;
        }

        /// <summary>
        /// Nearest ItemsControl among the visual ancestors, starting at the parent; null when there
        /// is none. Being virtual, it can be overridden to supply a different owner for MoveItem.
        /// </summary>
        protected virtual ItemsControl ParentItemsControl
        {
            get
            {
                DependencyObject element = this;
                do
                {
                    element = VisualTreeHelper.GetParent(element);
                }
                while (element != null && !(element is ItemsControl));
                return element as ItemsControl;
            }
        }

        /// <summary>
        /// Measures every non-collapsed child against the full constraint. Horizontal: greedy
        /// wrapping by content width; height is the tallest item times the row count; width is the
        /// widest row, capped at the constraint. Vertical: the widest child by the sum of heights.
        /// Example: constraint 300 and widths 120,120,100 give rows [120,120] and [100], _rowCount
        /// 2, width 240.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            Size size = new Size();
            _rowCount = 1;
            _visibleChildCount = 0;
            _maxItemHeight = 0.0;
            if (Orientation == Orientation.Horizontal)
            {
                int rowVisibleChildCount = 0;
                double totalRowWidth = 0.0;
                
                double desiredRowWidth = 0.0;
                foreach (UIElement child in this.InternalChildren)
                {
                    if (child.Visibility != Visibility.Collapsed)
                    {
                        ++_visibleChildCount;
                        child.Measure(constraint);
                        Size desiredSize = this.GetDesiredSize(child);
                        if (_maxItemHeight < desiredSize.Height)
                            _maxItemHeight = desiredSize.Height;
                        // Wraps only when the row already holds an item, so a child wider than the
                        // constraint sits alone on a row instead of producing an empty one.
                        if (totalRowWidth + desiredSize.Width > constraint.Width && rowVisibleChildCount > 0)
                        {
                            if (desiredRowWidth < totalRowWidth)
                                desiredRowWidth = totalRowWidth;
                            totalRowWidth = desiredSize.Width;
                            rowVisibleChildCount = 1;
                            ++_rowCount;
                        }
                        else
                        {
                            totalRowWidth += desiredSize.Width;
                            ++rowVisibleChildCount;
                        }
                    }
                }
                if (desiredRowWidth < totalRowWidth)
                    desiredRowWidth = totalRowWidth;

                // All rows share the tallest item's height, which matches how ArrangeHorizontal
                // steps rows by _maxItemHeight.
                size.Height = _maxItemHeight * _rowCount;
                size.Width = double.IsInfinity(size.Width) || double.IsNaN(size.Width) || desiredRowWidth < constraint.Width ? desiredRowWidth : constraint.Width;
            }
            else if (Orientation == Orientation.Vertical)
            {
                // Vertical mode does not wrap. It leaves _rowCount at 1 and _maxItemHeight at 0;
                // only _visibleChildCount is updated.
                foreach (UIElement child in InternalChildren)
                {
                    if (child.Visibility != Visibility.Collapsed)
                    {
                        ++_visibleChildCount;
                        child.Measure(constraint);
                        Size desiredSize = GetDesiredSize(child);
                        if (size.Width < desiredSize.Width)
                            size.Width = desiredSize.Width;
                        size.Height += desiredSize.Height;
                    }
                }
            }

            return size;
        }

        /// <summary>
        /// Dispatches to the arrange routine for the current orientation and claims the full
        /// offered size.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            if (Orientation == Orientation.Horizontal)
                this.ArrangeHorizontal(arrangeSize);
            else if (Orientation == Orientation.Vertical)
                this.ArrangeVertical(arrangeSize);

            return arrangeSize;
        }

        /// <summary>
        /// Returning null turns off layout clipping, so children pushed outside the panel by drag
        /// margins or animations are still drawn.
        /// </summary>
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            return null;
        }

        /// <summary>
        /// Content size without margins, floored at 0. Measure and arrange both use this, so the
        /// paired drag margins (left x, right -x) cancel out and never change an item's measured
        /// width.
        /// </summary>
        private Size GetDesiredSize(UIElement child)
        {
            Thickness margin = (Thickness)child.GetValue(FrameworkElement.MarginProperty);
            Size size = new Size();
            size.Height = Math.Max(0.0, child.DesiredSize.Height - margin.Top - margin.Bottom);
            size.Width = Math.Max(0.0, child.DesiredSize.Width - margin.Left - margin.Right);

            return size;
        }

        /// <summary>
        /// Content widths of the non-collapsed children, in order. The array length is
        /// _visibleChildCount from the last measure, so the visible set must match the one that was
        /// measured.
        /// </summary>
        private double[] GetColumnWidths()
        {
            double[] columnWidths = null;
            int index = 0;
            
            columnWidths = new double[_visibleChildCount];
            index = 0;

            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    Size desiredSize = this.GetDesiredSize(child);
                    columnWidths[index] = desiredSize.Width;
                    ++index;
                }
            }
            return columnWidths;
        }

        /// <summary>
        /// Places children left to right in rows of height _maxItemHeight. With more than one row,
        /// columns are widened to fill their rows. The row holding the selected child is drawn on
        /// the bottom line, and the other rows rotate above it in order. Example: 3 rows with row 1
        /// selected start at Y = h; row 0 sits at h, row 1 at 2h, then Y wraps to 0 for row 2.
        /// </summary>
        private void ArrangeHorizontal(Size arrangeSize)
        {
            Vector vector = new Vector();
            bool isMultiRow = _rowCount > 1;
            int selectedRow = 0;
            int[] rowBreaks = new int[0];
            double[] columnWidths = GetColumnWidths();
            if (isMultiRow)
            {
                rowBreaks = DistributeColumns(arrangeSize.Width, columnWidths);
                selectedRow = GetSelectedRowIndex(rowBreaks);
                if (this.Orientation == Orientation.Horizontal)
                    vector.Y = (_rowCount - 1 - selectedRow) * _maxItemHeight;
            }
            int columnIndex = 0;
            int rowIndex = 0;
            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility == Visibility.Collapsed)
                    continue;

                Thickness margin = (Thickness)child.GetValue(FrameworkElement.MarginProperty);
                double left = margin.Left;
                double right = margin.Right;
                double top = margin.Top;
                double bottom = margin.Bottom;
                // A child ends a row when its index is the next recorded break or it is the last
                // visible child. Single-row layouts never mark a row end.
                bool isRowEnd = isMultiRow && ((rowIndex < rowBreaks.Length && rowBreaks[rowIndex] == columnIndex) || columnIndex == _visibleChildCount - 1);
                Size size = new Size(columnWidths[columnIndex], _maxItemHeight);
                if (isRowEnd)
                {
                    // The row's last child absorbs whatever width remains, so every row reaches
                    // the right edge.
                    size.Width = arrangeSize.Width - vector.X;
                }
                child.Arrange(new Rect(vector.X, vector.Y, size.Width, size.Height));
                Size availableSize = size;
                availableSize.Height = Math.Max(0.0, availableSize.Height - top - bottom);
                availableSize.Width = Math.Max(0.0, availableSize.Width - left - right);
                vector.X += size.Width;

                // After the selected row ends, Y wraps to the top line. After any other row it
                // drops by one row height.
                if (isRowEnd)
                {
                    if (rowIndex == selectedRow && Orientation == Orientation.Horizontal)
                        vector.Y = 0.0;
                    else
                        vector.Y += _maxItemHeight;

                    vector.X = 0.0;
                    ++rowIndex;
                }
                ++columnIndex;
            }
        }

        /// <summary>
        /// Stacks children top to bottom at full panel width, each at its margin-free desired
        /// height. The measure fields are not used here.
        /// </summary>
        private void ArrangeVertical(Size arrangeSize)
        {
            double y = 0.0;
            
            foreach (UIElement child in InternalChildren)
            {
                if (child.Visibility != Visibility.Collapsed)
                {
                    Size desiredSize = this.GetDesiredSize(child);
                    child.Arrange(new Rect(0.0, y, arrangeSize.Width, desiredSize.Height));
                    y += desiredSize.Height;
                }
            }
        }

        /// <summary>
        /// Returns the row of the first non-collapsed child whose Selector.IsSelected attached
        /// value is true, treating a row as finished after its break column. With no breaks or no
        /// selected child it returns the last row, which makes ArrangeHorizontal start at Y 0 and
        /// keep rows in natural order.
        /// </summary>
        private int GetSelectedRowIndex(int[] gridColumns)
        {
            int row = 0;
            int childIndex = 0;

            if (gridColumns.Length != 0)
            {
                foreach (UIElement child in InternalChildren)
                {
                    if (child.Visibility == Visibility.Collapsed)
                        continue;

                    // The selection check comes before the row advance, so a selected break column
                    // still belongs to the row it ends.
                    if ((bool)child.GetValue(Selector.IsSelectedProperty))
                        return row;

                    if (row < gridColumns.Length && gridColumns[row] == childIndex)
                        row += 1;

                    childIndex += 1;
                }
            }

            if (Orientation == Orientation.Horizontal)
                row = _rowCount - 1;

            return row;
        }

        /// <summary>
        /// Splits the column widths into _rowCount rows. It returns the last column index of each
        /// row except the final one, after widening every column by its row's share of spare width.
        /// A greedy pass fills rows first. Then, while the row with the most spare space per item
        /// is not the first, the previous row's last column moves into it if it fits. The breaks
        /// with the lowest worst-case spacing are kept. originalColumnWidths is changed in place.
        /// </summary>
        private int[] DistributeColumns(double maximumColumnWidth, double[] originalColumnWidths)
        {
            double bestMaxSpacing = 0.0;
            int columnCount = originalColumnWidths.Length;
            int lastRow = _rowCount - 1;
            double rowWidth = 0.0;
            int rowItemCount = 0;
            // There is one break per row boundary, so the greedy pass must find the same row count
            // that MeasureOverride did.
            int[] rowBreaks = new int[lastRow];
            int[] bestRowBreaks = new int[lastRow];
            int[] rowItemCounts = new int[_rowCount];
            double[] rowWidths = new double[_rowCount];
            double[] rowSpacings = new double[_rowCount];
            double[] bestRowSpacings = new double[_rowCount];
            int row = 0;

            for (int index = 0; index < columnCount; ++index)
            {
                if (rowWidth + originalColumnWidths[index] > maximumColumnWidth && rowItemCount > 0)
                {
                    rowWidths[row] = rowWidth;
                    rowItemCounts[row] = rowItemCount;
                    // Spare width per item in the row just finished. rowBreaks records the
                    // previous index as that row's last column.
                    double spacing = Math.Max(0.0, (maximumColumnWidth - rowWidth) / rowItemCount);
                    rowSpacings[row] = spacing;
                    rowBreaks[row] = index - 1;
                    if (bestMaxSpacing < spacing)
                        bestMaxSpacing = spacing;
                    ++row;
                    rowWidth = originalColumnWidths[index];
                    rowItemCount = 1;
                }
                else
                {
                    rowWidth += originalColumnWidths[index];
                    // Zero-width columns do not count as items for spacing, except a column that
                    // opens a new row, which always counts as 1.
                    if (originalColumnWidths[index] != 0.0)
                        ++rowItemCount;
                }
            }

            // The greedy pass fit everything in one row: there are no breaks and the widths are
            // left untouched.
            if (row == 0)
                return new int[0];

            rowWidths[row] = rowWidth;
            rowItemCounts[row] = rowItemCount;
            double lastRowSpacing = (maximumColumnWidth - rowWidth) / rowItemCount;
            rowSpacings[row] = lastRowSpacing;
            if (bestMaxSpacing < lastRowSpacing)
                bestMaxSpacing = lastRowSpacing;
            rowBreaks.CopyTo(bestRowBreaks, 0);
            rowSpacings.CopyTo(bestRowSpacings, 0);

            // Example: max 300 and widths 100,100,100,50. Greedy gives [100,100,100] and [50],
            // with spacings 0 and 250. Row 1 is widest and takes column 2: [100,100] and [100,50],
            // spacings 50 and 75, a new best. Row 1 then takes column 1: spacings 200 and 16.7,
            // worse, not saved. Row 0 is now widest and the loop ends. The widths become
            // 150,150,175,125.
            while (true)
            {
                int widestRow = 0;
                double maxSpacing = 0.0;
                for (int index = 0; index < _rowCount; ++index)
                {
                    if (maxSpacing < rowSpacings[index])
                    {
                        maxSpacing = rowSpacings[index];
                        widestRow = index;
                    }
                }

                // Row 0 has no previous row to pull from. Ties keep the earliest row because the
                // comparison is strict, and all-zero spacing also stops the loop here.
                if (widestRow == 0)
                    break;

                int previousRow = widestRow - 1;
                double movedWidth = originalColumnWidths[rowBreaks[previousRow]];
                rowWidths[widestRow] += movedWidth;
                // Stops once the moved column would overflow the receiving row. The width added
                // above is then never used.
                if (!(rowWidths[widestRow] <= maximumColumnWidth))
                    break;

                --rowBreaks[previousRow];
                ++rowItemCounts[widestRow];
                rowWidths[previousRow] -= movedWidth;
                --rowItemCounts[previousRow];
                rowSpacings[previousRow] = (maximumColumnWidth - rowWidths[previousRow]) / rowItemCounts[previousRow];
                rowSpacings[widestRow] = (maximumColumnWidth - rowWidths[widestRow]) / rowItemCounts[widestRow];

                double newMaxSpacing = 0.0;
                for (int index = 0; index < _rowCount; ++index)
                {
                    if (newMaxSpacing < rowSpacings[index])
                        newMaxSpacing = rowSpacings[index];
                }

                // Only a strict improvement is saved, but the loop keeps shifting, so a later move
                // can still beat the best.
                if (newMaxSpacing < bestMaxSpacing)
                {
                    bestMaxSpacing = newMaxSpacing;
                    rowBreaks.CopyTo(bestRowBreaks, 0);
                    rowSpacings.CopyTo(bestRowSpacings, 0);
                }
            }

            // Adds each row's best spacing to every column in that row, stepping to the next row
            // after its break column.
            int breakIndex = 0;
            for (int index = 0; index < columnCount; ++index)
            {
                originalColumnWidths[index] += bestRowSpacings[breakIndex];
                if (breakIndex < lastRow && bestRowBreaks[breakIndex] == index)
                    ++breakIndex;
            }

            return bestRowBreaks;
        }

        /// <summary>
        /// Carries the panel and the dropped slot into the Completed handler of the drop animation.
        /// </summary>
        private sealed class DropAnimationContext {
            public ChromePanel panel;
            public ChromeSlot draggedSlot;
            public void OnDropAnimationCompleted(object s, EventArgs e) {
                Panel.SetZIndex(panel._draggedItem, 0);

                // Commits the reorder by passing the slot's start index, its final index and its
                // final bounds to MoveItem on the owning ItemsControl.
                panel.ParentItemsControl.MoveItem(draggedSlot.InitialIndex, draggedSlot.CurrentIndex, draggedSlot.Bounds);

                // Clears the drag offsets from every child, including neighbours whose margins
                // were set by the swap animations, so that all children fall back to their
                // arranged positions.
                foreach (FrameworkElement child in panel.Children)
                    child.Margin = default(Thickness);

                // Only from this point can a new drag start.
                panel._isAfterDrag = false;
            }
        }

        /// <summary>
        /// Holds the target margin so that ApplyMargin can write it as the item's local value.
        /// </summary>
        private sealed class MarginAnimationContext {
            public FrameworkElement item;
            public Thickness newMargin;
            public void ApplyMargin() {
                item.Margin = newMargin;
            }
        }
    }
}
