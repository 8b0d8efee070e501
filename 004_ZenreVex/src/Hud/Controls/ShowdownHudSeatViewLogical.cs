/*
 * Builds a draggable per-seat showdown view: the seat's cards, an optional all-in equity
 * percentage and the nickname as a tooltip. The root view is asked to hide after loading with a
 * delay argument of 8000. New seat info is accepted only for the matching seat number and flags
 * the view for rebuilding. Dragging publishes a delta relative to the table's client area. Every
 * other instance with equal HudDeltaParams and a built view shifts by that delta, so matching seat
 * views stay aligned across tables.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Common;
using static Common.MovingHelper;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;

namespace ZenreVex.Hud.Controls
{
    public class ShowdownHudSeatViewLogical : FrameworkElementLogical
    {
        private readonly int _seatNmb;
        private readonly StatisticsViewContext _viewContext;
        public readonly HudDeltaParams HudDeltaParams;
        /// <summary>
        /// Replaced by OnShowdownSeatHudInfoChanged. While it or its cards are null, no view is
        /// built.
        /// </summary>
        private ShowdownSeatHudInfo _info;

        public int SeatNmb => _seatNmb;

        public ShowdownHudSeatViewLogical(int seatNmb, StatisticsViewContext viewContext, HudDeltaParams hudDeltaParams, ShowdownSeatHudInfo info)
        {
            _seatNmb = seatNmb;
            _viewContext = viewContext;
            HudDeltaParams = hudDeltaParams;
            _info = info;
            EventAggregator.GetEvent<ShowdownSeatViewMoved>().Subscribe(OnShowdownSeatViewMoved);
        }

        public void OnShowdownSeatHudInfoChanged(ShowdownSeatHudInfo info)
        {
            // Every instance may receive every seat's info, so info for other seats is dropped
            // here.
            if (info.SeatNmb != SeatNmb)
                return;

            _info = info;
            RequiresUpdate = true;
        }

        public override FrameworkElement GetRootView()
        {
            // Without known cards there is nothing to show, so the seat gets no view at all.
            if (_info?.Cards == null)
                return null;

            // The cards sit in their own bordered box, and the whole stack is wrapped again in an
            // outer border later on.
            StackPanel stackPanel = new StackPanel().WithChildren(
                CardsStringToViewConverter.Convert(_info.Cards.AbbreviationAhJs).PackIntoBorder("#323232".ToBrush(), 3).WithPadding(4)
            );
            double? allinEquity = _info.AllinEquity;
            // The equity line is added only when a value exists, so seats without equity show
            // cards alone.
            if (allinEquity.HasValue)
            {
                StackPanel element = stackPanel;
                TextBlock textBlock = new TextBlock();
                // Equity is shown with no decimal places, followed by a percent sign.
                textBlock.Text = string.Format("{0}%", (object) _info.AllinEquity.Value.Rounded(0));
                textBlock.Foreground = (Brush) Brushes.White;
                textBlock.FontSize = 13.0;
                element.AddChild(textBlock.AlignToCenter());
            }

            Border border = stackPanel.PackIntoBorder("#323232".ToBrush(), 0.7).WithPadding(4);
            HudMovingHelper.BindToMovingEvents(border, new MovedEventHandler(OnBorderMoved));
            // The nickname appears only on hover, keeping the visible box to cards and equity.
            border.ToolTip = _info.Nickname;
            // Hiding is applied after SetProperties, to the bordered root that is returned.
            return SetProperties(border).HideAfterLoaded(8000);
        }

        private void OnBorderMoved(object sender, MovedEventArgs a)
        {
            FrameworkElement framework = (FrameworkElement) sender;
            Rect? clientArea = _viewContext.TableHudManager?.GetTablePrescaleClientArea();
            // Moves are handled only with a known client area and a view hosted directly in a
            // Grid; otherwise nothing is published.
            if (!clientArea.HasValue || !(framework.Parent is Grid))
                return;

            // The pixel delta becomes a fraction of the client area so that differently sized
            // tables can reuse it.
            Point point = HudMovingHelper.GetDeltaRelativeSize(clientArea.Value, a.Delta);
            if (HudMovingHelper.IsOutParentGrid(framework))
                point = point.Shift(HudMovingHelper.ShiftToVisibleArea(framework, clientArea.Value));
            EventAggregator.GetEvent<ShowdownSeatViewMoved>().Publish(new ShowdownSeatViewMovedEventArgs
            {
                Delta = point,
                ViewLogical = this
            });
        }

        private void OnShowdownSeatViewMoved(ShowdownSeatViewMovedEventArgs a)
        {
            if (RootView == null)
                return;
            // Ignores its own event, since the dragged view has already moved.
            if (a.ViewLogical == this)
                return;

            HudDeltaParams hudDeltaParams = a.ViewLogical.HudDeltaParams;
            // Only seat views with equal delta parameters follow the move.
            if (hudDeltaParams.Equals((object) HudDeltaParams))
            {
                Rect? nullable1 = _viewContext.TableHudManager?.GetTablePrescaleClientArea();
                if (nullable1.HasValue)
                {
                    // The relative delta is scaled to this table's client area before the view is
                    // shifted.
                    HudMovingHelper.ShiftByRelativeDelta(RootView, nullable1.Value, a.Delta);
                }
            }
        }
    }
}
