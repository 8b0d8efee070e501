/*
 * Builds and drives the panel that shows one stat page item for one player, in the HUD or in a
 * statistics view. The constructor picks the player and alias key, fills any of these the shared
 * context still lacks, and nests a table view when the item holds a StatsTable. GetRootView makes
 * the border and, in the HUD, wires dragging, the left-click popup and the double-click switch of
 * table-stats mode. A drag publishes a move measured as a fraction of the table size. Each other
 * HUD panel with matching HudDeltaParams turns that fraction back into pixels for its own table,
 * so twin panels move together.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Entities;
using ZenreVex.Hud;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using MaterialDalronexDesign;
using StatPageItem = ZenreVex.Model.StatPageItem;

namespace ZenreVex.DataView
{
    public partial class StatPageItemViewLogical : BorderLogical, IDoubleClickObserver
    {
        public readonly StatisticsViewContext Context;

        StatPageItem statPageItem;
        public StatPageItem StatPageItem
        {
            get { return statPageItem; }
            set { statPageItem = value; }
        }

        StatisticsViewData data;
        public StatisticsViewData Data
        {
            get { return data; }
            set { data = value; }
        }

        HudDeltaParams hudDeltaParams;
        public HudDeltaParams HudDeltaParams
        {
            get { return hudDeltaParams; }
            set { hudDeltaParams = value; }
        }

        int seatNmbInHud;
        public int SeatNmbInHud
        {
            get { return seatNmbInHud; }
            set { seatNmbInHud = value; }
        }

        NicknameRoom? player;
        public NicknameRoom? Player
        {
            get { return player; }
            set { player = value; }
        }

        PlayerAliasKey playerAliasKey;
        public PlayerAliasKey PlayerAliasKey
        {
            get { return playerAliasKey; }
            set { playerAliasKey = value; }
        }

        /// <summary>
        /// The panel of one stat page item for one player; a stats table item gets its table as the
        /// panel's content. In the HUD the panel follows the moves of its twins on other tables.
        /// </summary>
        public StatPageItemViewLogical(StatPageItem statPageItem, StatisticsViewData data, StatisticsViewContext context, HudDeltaParams hudDeltaParams)
        {
            Context = context;
            StatPageItem = statPageItem;
            Data = data;
            HudDeltaParams = hudDeltaParams;
            // A player seated in the current hand wins: their nickname is paired with the hand's
            // room. Otherwise the player comes from the statistics data, which is the default
            // NicknameRoom when Psd is null.
            Player = data.PlayerInHand != null && data.CurrentHand != null
                ? data.PlayerInHand.Nickname.ToNicknameRoom(data.CurrentHand.Room)
                : data.Player;
            PlayerAliasKey = data.PlayerAliasKey;

            // The context is the player's own, so table-stats mode can narrow and restore its key.
            Context.Player ??= Player;
            Context.PlayerAliasKey ??= PlayerAliasKey;

            // The stats table view becomes a logical child of this panel, so it is built as the
            // border's content.
            if (statPageItem.Content is StatsTable statsTable)
                AddLogicalChild(new StatsTableViewLogical(statsTable, data, context));

            // Only HUD panels listen for moves, which arrive through the handler that takes just
            // the message.
            if (context.IsHud)
                Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMoved);
        }

        public override FrameworkElement GetRootView()
        {
            FrameworkElement root;

            // UpdateView builds the whole subtree on the new border, which must stay a Border
            // because the casts below rely on it.
            root = UpdateView(new BorderlessEmptyBorder());
            if (Context.IsHud)
            {
                // Inner popups are not draggable; other HUD panels report their drags to the
                // MovedEventArgs handler.
                if (!Context.IsInnerPopup)
                    HudMovingHelper.BindToMovingEvents(root, OnStatPageItemMoved);

                root.MouseLeftButtonDown += PopupMainStatisticsHud;
                (root as Border).Background = "#01000000".ToBrush();

                // A light blue frame marks table-stats mode, except on anonymous tables and on the
                // hero's own HUD.
                if (Context.IsTableStatsMode && (!Context.IsAnonimousTable && !Context.IsHudOnHero))
                {
                    (root as Border).BorderThickness = new Thickness(1);
                    (root as Border).BorderBrush = Brushes.LightBlue;
                    (root as Border).CornerRadius = new CornerRadius(2);
                }
            }

            // Subscribe to watch hud mouse events.
            if (!Context.IsReplayer && Context.IsAnonimousTable == false && Context.IsHud && !Context.IsStatisticsProhibited)
            {
                DoubleClickHelper.SetByRightClick(root, true);
                // This instance is the observer, so the helper's double-click lands in
                // OnDoubleClick.
                DoubleClickHelper.SetDoubleClickObserver(root, this);
            }

            return root;
        }

        void OnStatPageItemMoved(StatPageItemMovedInHudEventArgs e, FrameworkElement root)
        {
            // Publish also reaches the panel that was dragged; it has already moved, so it skips
            // its own message.
            if (e.StatPageItemViewLogical == this) return;

            // Only twins of the same HUD item follow the move; whether each side is a replayer is
            // ignored here.
            if (!e.StatPageItemViewLogical.HudDeltaParams.EqualsIgnoringIsReplayer(HudDeltaParams)) return;

            if (!ConfigReplayer.I.SynscronizeHUDWithRealGame)
            {
                // Unless syncing is turned on, moves stay on their own side, replayer or real
                // game.
                if (e.StatPageItemViewLogical.Context.IsReplayer != Context.IsReplayer) return;
            }

            var tableRect = Context.TableHudManager?.GetTableClientArea();
            if (tableRect == null) return;

            var tableSize = HudScaleHelper.GetHudTableArea(tableRect.Value).PrescaledClientAreaSize;
            // The delta is a fraction of the table, so the same drag fits tables of other sizes.
            // For example, a delta of (0.1, 0.05) on an 800×600 client area shifts the margin by
            // 80 and 30.
            root.ShiftMargin(tableSize.Width * e.Delta.X, tableSize.Height * e.Delta.Y);
        }

        void OnStatPageItemMoved(object sender, MovingHelper.MovedEventArgs e)
        {
            try
            {
                var root = (Border)sender;
                var child = root.Child as FrameworkElement;
                var clientRect = Context.TableHudManager?.GetTableClientArea();
                var parent = root.FindParent<Grid>();
                if (clientRect == null || parent == null) return;

                var tableArea = HudScaleHelper.GetHudTableArea(clientRect.Value);
                var tableSize = tableArea.PrescaledClientAreaSize;
                // The pixel delta of the drag is turned into a fraction of the source table's
                // prescaled client area.
                var deltaRelativeTableSize = HudMovingHelper.GetDeltaRelativeSize(tableArea.PrescaledClientArea, e.Delta);

                // A ClippingBorder wrapper is unwrapped so that the bounds check measures the
                // visible content.
                child = (child as ClippingBorder)?.Child as FrameworkElement ?? child;
                if (root.Margin.Left < 0 || root.Margin.Top < 0 || (root.Margin.Left + child.ActualWidth) > (parent.ActualWidth - 1)
                    || (root.Margin.Top + child.ActualHeight) > (parent.ActualHeight - 1))
                {
                    var originMargin = root.Margin;
                    // The panel is clamped inside the parent grid with a 2-pixel gap. For example,
                    // a parent width of 500, a child width of 100 and a left margin of 450 give a
                    // new left of min(398, 450) = 398.
                    root.Margin = new Thickness(
                        Math.Min(parent.ActualWidth - child.ActualWidth - 2, Math.Max(0, root.Margin.Left)),
                        Math.Min(parent.ActualHeight - child.ActualHeight - 2, Math.Max(0, root.Margin.Top)), 0, 0);
                    // The clamp's correction is added to the relative delta, so twins end up where
                    // this panel ended up and not where the mouse went. In the example above that
                    // is −52 divided by the table width.
                    deltaRelativeTableSize = deltaRelativeTableSize.Shift((root.Margin.Left - originMargin.Left) / tableSize.Width, (root.Margin.Top - originMargin.Top) / tableSize.Height);
                }

                var messageData = new StatPageItemMovedInHudEventArgs
                {
                    StatPageItemViewLogical = this,
                    Delta = deltaRelativeTableSize
                };

                Workflow.EventAggregator.GetEvent<StatPageItemMovedInHud>().Publish(messageData);
            }
            catch (Exception exc)
            {
                // A failed move is logged as a warning and not rethrown, so dragging goes on.
                LogSessions.Hud.LogExceptionUnique("in OnStatPageItemMoved", exc, null, Level.Warning);
            }
        }

        public void OnDoubleClick()
        {
            if (Context.TableHudManager.CurrentHudData.Hand.IsZoom)
                return;

            if (Context.IsStatisticsProhibited)
                return;

            if (!Player.HasValue) throw new InvalidOperationException("Can't process double click when Player is null");
            // The mode is toggled first, so the manager receives the new state.
            Context.TableStatsMode((Context.IsTableStatsMode == false));
            Context.TableHudManager.HandleTableStatsModeSwitch(Player.Value.Nickname, Context.IsTableStatsMode);
            return;
        }

        public override string ToString()
        {
            // Gives a debug label such as "nick: StatsTable", with an empty part wherever a value
            // is null.
            return $"{Player?.Nickname}: {StatPageItem.Content?.GetType().Name}";
        }

        private void OnStatPageItemMoved(StatPageItemMovedInHudEventArgs message)
        {
            // Before GetRootView has run, RootView is null and moves from twins are dropped.
            if (RootView != null)
                OnStatPageItemMoved(message, RootView);
        }

        private void PopupMainStatisticsHud(object sender, MouseButtonEventArgs e)
        {
            if (ConfigHudGeneral.I.DisablePopups)
                return;

            if (!Context.IsStatisticsProhibited)
            {
                // The popup gets its own context that copies the restriction and table flags.
                // Table stats data is passed only in table-stats mode.
                var context = new StatisticsViewContext
                {
                    IsRestrictionsApplied = Context.IsRestrictionsApplied,
                    IsPreflopChartsRestricted = Context.IsPreflopChartsRestricted,
                    IsTableStatsMode = Context.IsTableStatsMode,
                    IsAnonimousTable = Context.IsAnonimousTable,
                    IsLive = Context.IsLive,
                    TablePsd = !Context.IsTableStatsMode ? null : Data.Psd,
                    HeroId = Context.HeroId
                };

                StatisticsPopupService.ShowMainPopup(PlayerAliasKey, Data.GameTypeOption, context, null, null, false);
            }
        }
    }
}
