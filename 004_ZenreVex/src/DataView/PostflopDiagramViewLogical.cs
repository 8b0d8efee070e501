/*
 * Builds a postflop diagram for one statistics cell: a bar with one segment per filter group that
 * has hit hands, or, under restrictions, a line of group abbreviations. The constructor fills
 * Cells, the minimum sizes and the weak-hand percent by calling refreshData, then updateMinSizes,
 * then GetDataProxy, which filters each hand row through inputCondition. GetRootView turns that
 * state into a WPF element and wires hover handlers. Hovering a drawn segment opens a large
 * diagram popup, and hovering a text run opens a hand-list popup. Both popups go through
 * createPopupWindowAndSetAsChildOfParentWindow and are linked to their parent element and window
 * through PopupTreeHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Controls.AttachedEvents;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public class PostflopDiagramViewLogical : FrameworkElementLogical
    {
        /// <summary>
        /// One static cache shared by every instance and handed to each rendered view, so brushes
        /// are reused across diagrams.
        /// </summary>
        public static BrushCache PostflopDigramBrushCache = new BrushCache();
        private readonly Model.PostflopDiagramCellContent _targetCell;
        private readonly StatisticsViewData _targetData;
        private readonly StatisticsViewContext _viewContext;
        /// <summary>
        /// True only when a game type option exists and is Omaha; it switches on the hero checks in
        /// inputCondition and is passed to the data proxy query.
        /// </summary>
        private readonly bool _isOmaha;
        private readonly int _boardGroupId;
        private readonly int _sizingFilterId;

        /// <summary>
        /// Per-segment minimum along the bar's axis; updateMinSizes multiplies it by the segment
        /// count, for example 4 segments give a horizontal minimum width of 100.
        /// </summary>
        public const double MinWidthPerCell = 25;
        public const double MinHeightPerCell = 15;
        /// <summary>
        /// Only the value on the bar's axis is set; the other stays zero, and both stay zero when
        /// there is no data.
        /// </summary>
        public double MinWidth;
        public double MinHeight;

        /// <summary>
        /// Filled once during construction; the same list is passed to each new render data, so
        /// each cell can see the cells added before it.
        /// </summary>
        public List<PostflopDiagramCellRenderData> Cells;

        public bool ShowWeakHandsPercent;
        /// <summary>
        /// Computed only when ShowWeakHandsPercent is on and data exists; otherwise it keeps its
        /// previous value, zero on first build.
        /// </summary>
        public int WeakHandsPercent;
        private readonly bool _isSingleBoardCard;
        private readonly Brush _separatorForeground;

        /// <summary>
        /// A board group or sizing filter id of 0 leaves that filter off.
        /// </summary>
        public PostflopDiagramViewLogical(Model.PostflopDiagramCellContent targetCell, StatisticsViewData targetData, StatisticsViewContext viewContext,
            int boardGroupId, int sizingFilterId)
        {
            _targetCell = targetCell;
            _targetData = targetData;
            _viewContext = viewContext;
            _isOmaha = targetData.GameTypeOption?.GameType.IsOmaha == true;
            _boardGroupId = boardGroupId;
            _sizingFilterId = sizingFilterId;
            // Grey brush for the " / " separators in the restricted text view.
            _separatorForeground = "#FF757575".ToBrush();
            HorizontalAlignment = HorizontalAlignment.Stretch;
            VerticalAlignment = VerticalAlignment.Stretch;
            Cells = new List<PostflopDiagramCellRenderData>();
            // Must run last, because GetDataProxy and inputCondition read the fields assigned
            // above.
            refreshData();
        }

        private void refreshData()
        {
            Cells.Clear();

            updateMinSizes();

            RequiresUpdate = true;
        }

        private void updateMinSizes()
        {
            var dataProxy = GetDataProxy(_targetCell.FilterId);

            // An early return leaves Cells empty, ShowWeakHandsPercent false and the minimum sizes
            // unchanged, so GetRootView later collapses the diagram.
            if (dataProxy == null || dataProxy.TotalHands == 0)
                return;

            // Groups with zero hit hands get no segment at all, so they take no space in the bar.
            foreach (var cellProxy in dataProxy.ListCellDataProxies.Where(x => x.HitedHandsCount > 0))
            {
                Cells.Add(new PostflopDiagramCellRenderData(_targetCell, cellProxy, dataProxy, Cells));
            }

            // The bar's length gives each segment its minimum room.
            if (_targetCell.IsVertical)
                MinHeight = Cells.Count * MinHeightPerCell;
            else
                MinWidth = Cells.Count * MinWidthPerCell;

            // Per-cell personal options take precedence over the global postflop diagram config.
            ShowWeakHandsPercent = _targetCell.IsOptionsPersonal()
                ? _targetCell.ShowWeakHandsPercent
                : ConfigPostflopDiagram.I.ShowWeakHandsPercent;


            if (ShowWeakHandsPercent)
            {
                // Sums hits of weak groups over all hands, for example 30 weak hits of 120 hands
                // gives 25. Math.Round rounds halves to even, so 12.5 becomes 12. TotalHands is
                // known to be nonzero here.
                WeakHandsPercent = (int) Math.Round(
                    dataProxy.ListCellDataProxies
                        .Where(x => x.FilterGroup.IsWeak)
                        .Sum(x => x.HitedHandsCount) * 100.0 / dataProxy.TotalHands);
            }
        }

        private PostflopDiagramDataProxy GetDataProxy(int filterId)
        {
            // A filter id that resolves to no entity falls back to the range research report's
            // custom filter; if both are null there is no proxy.
            var filter = filterId.GetEntity<Model.Filter>() ?? _viewContext.RangeResearchReportCustomFilter;

            if (filter == null)
                return null;

            if (_targetData.StatData == null)
                return null;
            
            // The predicate runs per hand row; the last argument is false only inside a range
            // research report.
            return _targetData.StatData.GetPostlopDiagramDataProxy(
                filter, _isOmaha, c => inputCondition(c),
                !_viewContext.IsRangeResearchReport);
        }

        /// <summary>
        /// Rows pass only if every active filter matches. For Omaha the row must be against the
        /// hero, and, when a hero id is set (nonzero), that hero. Example with sizing 3 and board
        /// group 0: a row with sizing 3 and board group 7 passes, and a row with sizing 2 fails.
        /// </summary>
        private bool inputCondition(PostflopCellHandData postflopCellHandData)
        {
            if (_isOmaha)
            {
                if (!postflopCellHandData.VsHero || (_viewContext.HeroId != 0 && postflopCellHandData.HeroId != _viewContext.HeroId))
                    return false;
            }

            if (_sizingFilterId != 0)
                if (postflopCellHandData.BetSizingId != _sizingFilterId)
                    return false;

            if (_boardGroupId == 0)
                return true;

            return postflopCellHandData.BoardGroupId == _boardGroupId;
        }


        /// <summary>
        /// Ignores the view passed in and always builds a fresh one.
        /// </summary>
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return GetRootView();
        }

        public override FrameworkElement GetRootView()
        {
            // Restricted mode shows only text, so no drawn bar and no segment hover popups are
            // created.
            if (_viewContext.IsRestrictionsApplied)
            {
                return getRestrictedRootView();
            }

            var rootView = this.SetProperties(new PostflopDiagramViewRendered(this, PostflopDigramBrushCache));


            rootView.MinHeight = MinHeight;
            rootView.MinWidth = MinWidth;

            // In horizontal layout updateMinSizes sets only MinWidth, so MinHeight is normally
            // zero here and the bar gets a fixed height of 16.
            if (!_targetCell.IsVertical)
            {
                if (rootView.MinHeight.IsAlmostZero())
                {
                    rootView.Height = 16;
                }
            }
            

            // The border with radius 3 clips the rendered bar to rounded corners.
            var clipingBorder = new ClippingBorder {CornerRadius = new CornerRadius(3)};
            clipingBorder.Child = rootView;
            
            // Hides the whole diagram when there are no segments or every segment counts zero
            // hands; the handlers below are still attached.
            if (Cells.Count == 0 || !Cells.Any(x => x.HandsCount > 0))
            {
                clipingBorder.Visibility = Visibility.Collapsed;
            }

            // Hover events are raised per drawn segment, and drawnElement_MouseHover gets that
            // segment as e.DrawnElement.
            DrawnElementMouseEvents.SetEnabled(rootView, true);
            DrawnElementMouseEvents.AddMouseHoverDrawnElementHandler(rootView, drawnElement_MouseHover);
            rootView.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;

            return clipingBorder;
        }

        /// <summary>
        /// Produces text like "A / B / C (10)", where the number is the sum of all segment hand
        /// counts. Each run's Tag carries its filter group id, and the total run uses 0, which
        /// testRoutedEventHandler reads as all hands.
        /// </summary>
        private FrameworkElement getRestrictedRootView()
        {
            TextBlock tb = new TextBlock()
            {
                FontSize = 12,
                Foreground = ConfigPostflopDiagram.RestrictedDiagramTextForegound,
                TextWrapping = TextWrapping.Wrap,
                VerticalAlignment = VerticalAlignment.Center
            };

            for (var i = 0; i < Cells.Count; i++)
            {
                var cell = Cells[i];

                if (i != 0)
                {
                    tb.Inlines.Add(new Run(" / ") {Foreground = _separatorForeground});
                }
                
                Run run = new Run(cell.FilterGroup.Abbreviation) {Tag = cell.FilterGroupId};
                MouseHovering.SetEnable(run, true);
                MouseHovering.AddMouseHoverHandler(run, testRoutedEventHandler);
                MouseHovering.SetDelayMs(run, ConfigStatsPopupGeneral.HoverDelay(_viewContext.IsHud));

                // Undoes the bold set by testRoutedEventHandler and lets PopupTreeHelper react to
                // the pointer leaving the run.
                run.MouseLeave += (s, e) =>
                {
                    run.FontWeight = FontWeights.Normal;
                    PopupTreeHelper.OnMousLeaveRootElement(s, e);
                };

                tb.Inlines.Add(run);
            }

            int percentForCells = Cells.Sum(x => x.HandsCount);

            // The total run is left out when the summed count is zero, so the text then has no
            // trailing number.
            if (percentForCells > 0)
            {
                Run run = new Run($" ({percentForCells})");

                run.Tag = 0;
                MouseHovering.SetEnable(run, true);
                MouseHovering.AddMouseHoverHandler(run, testRoutedEventHandler);
                MouseHovering.SetDelayMs(run, ConfigStatsPopupGeneral.HoverDelay(_viewContext.IsHud));

                run.MouseLeave += (s, e) =>
                {
                    run.FontWeight = FontWeights.Normal;
                    PopupTreeHelper.OnMousLeaveRootElement(s, e);
                };

                tb.Inlines.Add(run);
            }

            // Leaving the whole text block clears bold on every run.
            tb.MouseLeave += (s, e) =>
            {
                tb.Inlines
                    .OfType<Run>()
                    .ForEach(x => { x.FontWeight = FontWeights.Normal; });
            };

            return tb;
        }

        /// <summary>
        /// Bolds the hovered run, closes popups already open under its window, and rebuilds the
        /// data proxy to list either all hands (Tag 0) or one group's hands by id.
        /// </summary>
        private void testRoutedEventHandler(object sender, RoutedEventArgs e)
        {
            var run = (Run)sender;
            run.FontWeight = FontWeights.Bold;

            PopupTreeHelper.CloseAllChildPopupsOfParentWindow(run);
            int filterGroupId = (int) run.Tag;

            PopupWindow popupWindow = createPopupWindowAndSetAsChildOfParentWindow(filterGroupId == 0
                ? PopupWindow
                    .CreateHandsListPopup(HandListView.Create(GetAllHandsIdsGrouped(GetDataProxy(_targetCell.FilterId))
                        .ToList()).RestrictHeight())
                : PopupWindow.CreateHandsListPopup(
                    HandListView.Create(GetHandsIdsForGroup(GetDataProxy(_targetCell.FilterId), filterGroupId).ToList())
                        .RestrictHeight()));

            // The title falls back to null when the group id resolves to no entity.
            popupWindow.Title = filterGroupId == 0 ? "all hands" : filterGroupId.GetEntity<Model.FilterGroup>()?.Abbreviation;

            // Links run and popup in both directions and also registers the popup with the hosting
            // window, so the PopupTreeHelper calls above can find and close it later.
            PopupTreeHelper.SetGuid(run, popupWindow);
            PopupTreeHelper.SetParentElement(popupWindow, run);
            PopupTreeHelper.SetChildPopupWindow(run, popupWindow);

            var window = run.FindParentWindow();
            if (window != null)
                PopupTreeHelper.SetChildPopupWindow(window, popupWindow);

            popupWindow.Show();

            // When the pointer leaves the popup, the restricted close handler of the preflop
            // diagram view runs after MouseLeaveDelayed's delay.
            MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, raiseCloseChildPopup);

            void raiseCloseChildPopup(object s, RoutedEventArgs e1)
            {
                PreflopDiagramViewLogical.OnPopupWindowMouseLeaveRestricted(s, null);
            }
        }


        /// <summary>
        /// Does nothing in a HUD when popups are disabled in config. Otherwise it opens a large
        /// diagram popup filled with the hands of the hovered segment's filter group.
        /// </summary>
        private void drawnElement_MouseHover(object sender, DrawnElementEventArgs e)
        {

            var tb = (UIElement) sender;
            if (_viewContext.IsHud && ConfigHudGeneral.I.DisablePopups)
                return;

            var cell = e.DrawnElement.Cast<PostflopDiagramCellRenderData>();
            var dataProxy = GetDataProxy(_targetCell.FilterId);


            PopupTreeHelper.CloseAllChildPopupsOfParentWindow(tb);
            var popupWindow = createPopupWindowAndSetAsChildOfParentWindow(new PopupWindow(width: 5, height: 5)
                {
                    EnableRootScrollViewer = false,
                    Content = new PostflopDiagramLargeView(dataProxy,
                        FocusedPlayerProviderFactory.FromContext(_targetData, _viewContext),
                        _viewContext.NoteGroups,
                        _viewContext, _targetCell.FilterId,
                        GetHandsGrouped(dataProxy, cell.FilterGroupId))
                });

            PopupTreeHelper.SetGuid(tb, popupWindow);
            PopupTreeHelper.SetParentElement(popupWindow, tb);
            PopupTreeHelper.SetChildPopupWindow(tb, popupWindow);
            // Also records the hovered segment itself as the popup's parent drawn element.
            PopupTreeHelper.SetParentDrawnElement(popupWindow, e.DrawnElement);

            var window = tb.FindParentWindow();
            if (window != null)
                PopupTreeHelper.SetChildPopupWindow(window, popupWindow);

            popupWindow.Show();

            MouseLeaveDelayed.AddMouseLeaveDelayedHandler(popupWindow, raiseCloseChildPopup);

            void raiseCloseChildPopup(object s, RoutedEventArgs e1)
            {
                PreflopDiagramViewLogical.OnPopupWidnowMouseLeave(s, null);
            }
        }
        
        /// <summary>
        /// Applies the shared popup behaviour: shrink to the working area, drag with the left
        /// mouse, pin on right click or after moving, close on left click. Returns the same
        /// instance so it can be used inline.
        /// </summary>
        private PopupWindow createPopupWindowAndSetAsChildOfParentWindow(PopupWindow newPopupWindow)
        {
            newPopupWindow
                .ReduceHeightToFitWorkingArea()
                .ToMoveWindowByLeftMouse(true)
                .ToPinOnRightClick()
                .ToPinOnMoved(true)
                .ToCloseOnLeftClick(true, null);

            return newPopupWindow;
        }
        
        /// <summary>
        /// Maps one group's hands to full view props. In hero statistics mode the player is each
        /// hand's configured hero nickname, otherwise the viewed player's nickname, followed by the
        /// focused-player provider.
        /// </summary>
        private IEnumerable<HandViewProps> GetHandsGrouped(PostflopDiagramDataProxy dataProx, int filterGroupId)
        {
            return dataProx.GetHandsForGroup(filterGroupId).Select(h => HandViewProps.Create(h.Hand).Player(_viewContext.IsHerosStatisticsMode ? h.Hand.HeroPlayerByConfig?.Nickname : _targetData.Nickname)
                .Player(FocusedPlayerProviderFactory.FromContext(_targetData, _viewContext))
                .Group(h.Group)
                .NoteGroups(_viewContext.NoteGroups).Build());
        }
        /// <summary>
        /// Id-only props for the hand list popup; in hero statistics mode the nickname and alias
        /// key are passed as null, and the filter and custom filter are carried along so the list
        /// can resolve the player.
        /// </summary>
        private IEnumerable<HandIdViewProps> GetHandsIdsForGroup(PostflopDiagramDataProxy dataProx, int filterGroupId)
        {
            return dataProx.GetHandsIdsForGroup(filterGroupId).Select(h => HandIdViewProps.Create(h.HandId)
                .Player(_viewContext.IsHerosStatisticsMode ? (string)null : _targetData.Nickname)
                .Player(_viewContext.IsHerosStatisticsMode ? (Model.PlayerAliasKey?)null : _targetData.PlayerAliasKey)
                .Player(FocusedPlayerProviderFactory.FromContext(_targetData, _viewContext))
                .DetectPlayerBasedOnFilter(_viewContext.IsRangeResearchReport)
                .Filter(_targetCell.FilterId)
                .CustomFilter(_viewContext.RangeResearchReportCustomFilter)
                .Group(h.Group)
                .NoteGroups(_viewContext.NoteGroups)
                .Build()
            );
        }
        
        /// <summary>
        /// Same mapping as GetHandsGrouped but over every group, and without the focused-player
        /// provider.
        /// </summary>
        private IEnumerable<HandViewProps> GetAllHandsGrouped(PostflopDiagramDataProxy dataProx)
        {
            return dataProx.GetAllHandsGrouped().Select(
                h => HandViewProps.Create(h.Hand)
                    .Player(_viewContext.IsHerosStatisticsMode ? h.Hand.HeroPlayerByConfig?.Nickname : _targetData.Nickname)
                    .Group(h.Group)
                    .NoteGroups(_viewContext.NoteGroups)
                    .Build());
        }
        /// <summary>
        /// Used by testRoutedEventHandler for the total run (Tag 0); the mapping matches
        /// GetHandsIdsForGroup but covers every group.
        /// </summary>
        private IEnumerable<HandIdViewProps> GetAllHandsIdsGrouped(PostflopDiagramDataProxy dataProx)
        {
            return dataProx.GetAllHandsIdsGrouped().Select(
                    h => HandIdViewProps.Create(h.HandId)
                        .Player(_viewContext.IsHerosStatisticsMode ? (string)null : _targetData.Nickname)
                        .Player(_viewContext.IsHerosStatisticsMode ? (Model.PlayerAliasKey?)null : _targetData.PlayerAliasKey)
                        .Player(FocusedPlayerProviderFactory.FromContext(_targetData, _viewContext))
                        .DetectPlayerBasedOnFilter(_viewContext.IsRangeResearchReport)
                        .Filter(_targetCell.FilterId)
                        .CustomFilter(_viewContext.RangeResearchReportCustomFilter)
                        .Group(h.Group)
                        .NoteGroups(_viewContext.NoteGroups)
                        .Build())
                ;
        }


        /// <summary>
        /// Debug text such as "PD[name][40 60]": each cell's percent is followed by a space and the
        /// last character is cut, and "null" stands in for an unresolved filter.
        /// </summary>
        public override string ToString()
        {
            var filter = _targetCell.FilterId.GetEntity<Model.Filter>();

            return
                $"PD[{filter?.Name ?? "null"}][{Cells.AggregateToStr(x => x.Percents.ToString() + " ").CutLastChar()}]";
        }
    }
}
