/*
 * Builds a draggable view of the showdown board cards for the HUD, which it asks to hide after
 * loading with a delay argument of 8000. When the user drags this view, the pixel delta is
 * converted to a delta relative to the table's client area and published on a shared event. Every
 * other instance receives that event, and those with equal HudDeltaParams and a built view shift
 * by the same relative amount. This keeps matching boards moving together across tables of
 * different sizes.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Common;
using static Common.MovingHelper;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Hud.Helpers;

namespace ZenreVex.Hud.Controls
{
    public class ShowdownHudBoardViewLogical : FrameworkElementLogical
    {
        private string _board;
        private readonly StatisticsViewContext _viewContext;
        private readonly HudDeltaParams _hudDeltaParams;
        public HudDeltaParams HudDeltaParams => _hudDeltaParams;

        public ShowdownHudBoardViewLogical(string board, StatisticsViewContext viewContext, HudDeltaParams hudDeltaParams)
        {
            _board = board;
            _viewContext = viewContext;
            _hudDeltaParams = hudDeltaParams;
            // Subscribing in the constructor means every instance hears every board move,
            // including moves it publishes itself.
            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Subscribe(OnShowdownBoardViewMoved);
        }

        public void OnBoardChanged(string board)
        {
            // Null is ignored, but an empty or whitespace board is stored and makes GetRootView
            // return no view.
            if (board == null)
                return;

            _board = board;
            // Marks the view for rebuilding instead of rebuilding it here.
            RequiresUpdate = true;
        }

        public override FrameworkElement GetRootView()
        {
            if (string.IsNullOrWhiteSpace(_board))
                return null;

            Border board = CardsStringToViewConverter.Convert(_board)
                .HideAfterLoaded(8000)
                .WithMargin(4, 2, 4, 2)
                .PackIntoBorder("#323232".ToBrush(), 3);
            // Wires the drag handling so that user moves reach OnBoardMoved.
            HudMovingHelper.BindToMovingEvents(board, new MovedEventHandler(OnBoardMoved));
            return SetProperties(board);
        }

        private void OnBoardMoved(object sender, MovedEventArgs a)
        {
            var framework = (FrameworkElement) sender;
            Rect? clientArea = _viewContext.TableHudManager?.GetTablePrescaleClientArea();
            if (!clientArea.HasValue)
                return;
            // Only a view hosted directly in a Grid is handled; other parents are left unmoved and
            // nothing is published.
            if (!(framework.Parent is Grid))
                return;

            // Turns the raw drag delta into a fraction of the client area so that tables with
            // other sizes can apply it.
            var shiftedDelta = HudMovingHelper.GetDeltaRelativeSize(clientArea.Value, a.Delta);
            if (HudMovingHelper.IsOutParentGrid(framework))
            {
                // If the drag pushed the view outside its grid, the delta is adjusted so the view
                // lands back in the visible area.
                shiftedDelta = shiftedDelta.Shift(HudMovingHelper.ShiftToVisibleArea(framework, clientArea.Value));
            }

            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Publish(new ShowdownBoardViewMovedEventArgs
            {
                Delta = shiftedDelta,
                ViewLogical = this
            });
        }

        private void OnShowdownBoardViewMoved(ShowdownBoardViewMovedEventArgs a)
        {
            if (RootView == null)
                return;
            // Skips its own event, since the drag has already moved this view.
            if (a.ViewLogical == this)
                return;

            HudDeltaParams hudDeltaParams = a.ViewLogical.HudDeltaParams;
            // Only views sharing the same delta parameters follow the move.
            if (!hudDeltaParams.Equals(this.HudDeltaParams))
                return;

            TableHudManager tableHudManager = _viewContext.TableHudManager;
            Rect? clientArea = tableHudManager != null
                ? tableHudManager.GetTablePrescaleClientArea()
                : new Rect?();
            if (!clientArea.HasValue)
                return;

            // Converts the relative delta back into this table's own size before shifting.
            HudMovingHelper.ShiftByRelativeDelta(RootView, clientArea.Value, a.Delta);
        }
    }
}
