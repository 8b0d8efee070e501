/*
 * Puts a draggable HUD menu over a table and moves the menus of matching tables along with it.
 * GetRootView builds the view and wires up drag handling. Each drag becomes a delta relative to
 * the table area and is published as a HudMenuMoved event. Every instance gets that event through
 * the subscription made in its constructor, and the other instances with matching HudDeltaParams
 * apply the same delta to their own views.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;

namespace ZenreVex.Hud {
    public class HudMenuLogical : FrameworkElementLogical {
        private readonly StatisticsViewContext _context;

        public GameTypeOption GameType { get; set; }

        public int HudProfileId { get; set; }

        public ISwitchProfileDialogObserver ISwitchProfileDialogObserver { get; set; }

        public HudDeltaParams HudDeltaParams { get; set; }

        public IntPtr TableHwnd { get; set; }
        
        public bool IsReplayer { get; set; }

        public HudMenuLogical(StatisticsViewContext context)
        {
            _context = context;
            // Every live menu subscribes, so the publisher hears its own events too;
            // TableMoved_OnEvent discards those.
            Workflow.EventAggregator.GetEvent<HudMenuMoved>().Subscribe(TableMoved_OnEvent);
        }

        public override FrameworkElement GetRootView() {
            HudMenuView hudView = new HudMenuView {
                DataContext = new HudMenuViewModel(GameType, HudProfileId, ISwitchProfileDialogObserver, TableHwnd),
                Background = "#01000000".ToBrush(),
            };

            // These settings let the menu be moved with the left mouse without capturing it, and
            // call HudView_OnMove while it moves.
            MovingHelper.SetEnabled(hudView, true);
            MovingHelper.SetContainerType(hudView, MovingHelper.ContainerTypes.Control);
            MovingHelper.SetMoveByLeftMouse(hudView, true);
            MovingHelper.SetSubsribeOnPreviewEvents(hudView, true);
            MovingHelper.SetAllowCaptureMouse(hudView, false);
            MovingHelper.SetPublishBoolEventContinuosly(hudView, true);
            MovingHelper.AddMovedHandler(hudView, HudView_OnMove);
            return hudView;
        }

        private void HudView_OnMove(object sender, MovingHelper.MovedEventArgs e) {
            FrameworkElement hudView = (FrameworkElement) sender;
            Rect? tableArea = _context.TableHudManager?.GetTablePrescaleClientArea();
            Grid controlContainer = hudView.FindParent<Grid>();

            // Nothing is published if the menu has no parent Grid or the table area is
            // unavailable.
            if (controlContainer != null && tableArea != null) {
                // The pixel delta is measured against the table's pre-scale client area, so other
                // menus can apply it to their own table areas. If the menu has left its parent
                // grid, the delta is shifted to bring it back into view.
                Point delta = HudMovingHelper.GetDeltaRelativeSize(tableArea.Value, e.Delta);
                        
                if (HudMovingHelper.IsOutParentGrid(hudView)) {
                    delta = delta.Shift(HudMovingHelper.ShiftToVisibleArea(hudView, tableArea.Value));
                }
                        
                Workflow.EventAggregator.GetEvent<HudMenuMoved>().Publish(new HudMenuMovedEventArgs {
                    HudMenuLogical = this,
                    Delta = delta
                });
            }
        }

        private void OnHudMenuMoved(HudMenuMovedEventArgs args)
        {
            var hudMenuDeltaParams = args.HudMenuLogical.HudDeltaParams;

            // A move is copied only from another menu whose delta parameters are equal apart from
            // IsReplayer. Replayer and real-game menus stay apart unless the replayer setting
            // synchronizes them.
            if (hudMenuDeltaParams.EqualsIgnoringIsReplayer(this.HudDeltaParams) && args.HudMenuLogical != this)
            {
                if (!ConfigReplayer.I.SynscronizeHUDWithRealGame && IsReplayer != args.HudMenuLogical.IsReplayer) return;
                
                Rect? tableArea = _context.TableHudManager?.GetTablePrescaleClientArea();
                
                if (tableArea != null)
                {
                    HudMovingHelper.ShiftByRelativeDelta(RootView, tableArea.Value, args.Delta);
                }
            }
        }

        private void TableMoved_OnEvent(HudMenuMovedEventArgs args)
        {
            if (args.HudMenuLogical != this)
            {
                OnHudMenuMoved(args);
            }
        }
    }
}
