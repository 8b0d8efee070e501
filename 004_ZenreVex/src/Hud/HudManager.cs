/*
 * Routes incoming hand data to one per-table HUD manager, keyed by the table's window handle and
 * created on first use. The data comes from dynamic message sequences, Party dynamic hands, live
 * hands and auto-imported hands. Each entry point takes one shared lock, which guards the table
 * dictionary, the set of seen game numbers, the last Party index and the Pacific flag. The first
 * dynamic, Party or live event for a game number publishes DynamicNewHandReceived, and the
 * table-level work is then pushed onto a background task. Auto-imported hands are handed to a
 * table only for games not seen yet; otherwise they can only feed known opponent cards to an
 * existing table. Closing a table disposes its manager, and moved HUD elements have their offsets
 * shifted and saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;
using Common;
using static Common.Workflow;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Hud.Entities;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class HudManager
    {
        /// <summary>
        /// Resolves a table window handle for auto-imported hands that arrive without one; a zero
        /// result means the table was not found.
        /// </summary>
        private readonly IFindTable _findTable;

        /// <summary>
        /// Keyed by table window handle; every read and write in this class happens under
        /// _lockTableHudManagers.
        /// </summary>
        public Dictionary<IntPtr, TableHudManager> TableHudManagers;

        /// <summary>
        /// Set when any dynamic message sequence comes from Pacific side software and never cleared
        /// here; once true, HandleHandAutoImported no longer hands Pacific-room hands to a table.
        /// </summary>
        private bool _isPacific;
        /// <summary>
        /// Index of the last Party dynamic hand that was handled; Party hands with a lower index
        /// are dropped.
        /// </summary>
        private int _lastPartyAutoImportIndex;
        private readonly object _lockTableHudManagers;
        private IRegHelper _regHelper;
        private TablesPsdCache _tablesPsdCache;
        /// <summary>
        /// Game numbers seen by any entry point; nothing in this class removes entries, so it grows
        /// for the manager's lifetime.
        /// </summary>
        private readonly HashSet<long> _knownHandNumbers;

        public HudManager(IFindTable findTable, IRegHelper regHelper, TablesPsdCache tablesPsdCache)
        {
            _findTable = findTable;
            _regHelper = regHelper;
            _tablesPsdCache = tablesPsdCache;
            TableHudManagers = new Dictionary<IntPtr, TableHudManager>();
            _lockTableHudManagers = new object();
            _knownHandNumbers = new HashSet<long>();

            // Dragged panels' offsets are saved as they move.
            EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMovedInHud);
            EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnMenuMoved);
            EventAggregator.GetEvent<ShowdownSeatViewMoved>().Subscribe(OnShowdownSeatViewMoved);
            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Subscribe(OnBoardMoved);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDynamicMessagesReceived(DynamicMessagesSequence msg)
        {
            LogSessions.Hud.EnterMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
            try
            {
                // These checks throw inside the try, so a null message or zero handle is logged by
                // the catch below rather than reaching the caller.
                if (msg == null) throw new ArgumentNullException(nameof(msg));
                if (msg.TableHwnd == IntPtr.Zero) throw new ArgumentException("msg.TableHwnd can't be zero");
                lock (_lockTableHudManagers)
                {
                    LogSessions.Hud.LogMessage($"Entered lock HM.OnDynMsgRec #{msg.IndexOverall}");

                    var tableHudManager = GetTableHudManager(msg.TableHwnd, msg.Room);

                    if (msg.SideSoftware.IsPacific())
                        _isPacific = true;

                    if (!_knownHandNumbers.Contains(msg.GameNumber)) //PP messages can come after dyn messages
                    {
                        // Adding before publishing makes a later Party, live or auto-import event
                        // for the same game see it as known, so the event is published once per
                        // game.
                        _knownHandNumbers.Add(msg.GameNumber);
                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(
                            new DynamicHandData(msg.GameNumber, msg.Room, msg.TableHwnd,
                                msg.SideSoftware));
                    }

                    tableHudManager.Log.LogMessage($"Starting task in  HM.OnDynMsgRec #{msg.IndexOverall}");
                    // The task body runs without holding _lockTableHudManagers, and this code does
                    // not order the tasks started for successive messages of one table.
                    Task.Factory.StartNew(() =>
                    {
                        tableHudManager.Log.EnterThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");

                        tableHudManager.HandleDynamicMsg(msg);

                        tableHudManager.Log.LeaveThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
                    });
                }
            }
            catch (Exception ex)
            {
                // msg may be null here, hence the null-conditional access in the log text.
                LogSessions.Hud.LogException(
                    $"in HudManager.OnDynamicMessagesReceived, {msg}\n\n{msg?.FirstMessage?.OriginalMessage}", ex);
            }
            finally
            {
                LogSessions.Hud.LeaveMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnPartyPokerDynamicHandReceived(Hand hand, int msgIndex)
        {
            LogSessions.Hud.EnterMethod($"OnPPDynHandRec #{msgIndex}");
            try
            {
                lock (_lockTableHudManagers)
                {
                    LogSessions.Hud.LogMessage($"Entered lock in OnPPDynHandRec  #{msgIndex}");

                    // Example: after index 12 is handled, an 11 returns at once without touching
                    // any state, while another 12 is handled again because only a strictly lower
                    // index is skipped.
                    if (msgIndex < _lastPartyAutoImportIndex)
                        return;

                    var tableHudManager = GetTableHudManager(hand.TableHwnd, hand.Room);

                    if (!_knownHandNumbers.Contains(hand.GameNumber))
                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(
                            new DynamicHandData(hand.GameNumber, hand.Room, hand.TableHwnd, SideSoftware.PartyCaption));
                    // HashSet.Add is a no-op for a number already present, so this runs
                    // unconditionally after the publish check.
                    _knownHandNumbers.Add(hand.GameNumber);

                    tableHudManager.Log.LogMessage($"Starting task in OnPPDynHandRec msg#{hand.DynamicMessage?.IndexOverall}");
                    Task.Factory.StartNew(() => { tableHudManager.HandleDynamicHand(hand); });

                    // Recorded only after the task is started, so if GetTableHudManager throws,
                    // the index stays unchanged and the exception propagates, since this method
                    // has no catch.
                    _lastPartyAutoImportIndex = msgIndex;
                }
            }
            finally
            {
                LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnLiveHandReceived(Hand hand)
        {
            // These checks sit before the try, so they reach the caller without any method-entry
            // logging.
            if (hand == null) throw new ArgumentNullException(nameof(hand));
            if (hand.TableHwnd == IntPtr.Zero) throw new InvalidOperationException("TableHwnd should be known until HUD initiation.");
            
            LogSessions.Hud.EnterMethod("OnLiveHandReceived");
            try
            {
                lock (_lockTableHudManagers)
                {
                    LogSessions.Hud.LogMessage("Entered lock in OnLiveHandReceived");

                    var tableHudManager = GetTableHudManager(hand.TableHwnd, hand.Room);

                    if (!_knownHandNumbers.Contains(hand.GameNumber))
                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(
                            new DynamicHandData(hand.GameNumber, hand.Room, hand.TableHwnd,
                                SideSoftware.PartyCaption));
                    _knownHandNumbers.Add(hand.GameNumber);

                    Task.Run(() => tableHudManager.HandleDynamicHand(hand));
                }
            }
            finally
            {
                LogSessions.Hud.LeaveMethod("OnLiveHandReceived");
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleHandAutoImported(Hand hand)
        {
            // Returns without logging while the auto-import worker is not running.
            if (!AutoImportWorker.IsStarted)
                return;

            LogSessions.Hud.EnterMethod("HM.OnHandAI");
            try
            {
                lock (_lockTableHudManagers)
                {
                    LogSessions.Hud.LogMessage($"Enter lock in HM.OnHandAI #{hand.GameNumber}");

                    // Hands are taken here only if the game is unseen, has a hero and is not zoom,
                    // and is not a Pacific-room hand once _isPacific is set.
                    if (!_knownHandNumbers.Contains(hand.GameNumber) && hand.HasHero && !hand.IsZoom
                        && !(hand.Room == Rooms.Pacific && _isPacific))
                    {
                        var tableHwnd =
                            hand.TableHwnd == IntPtr.Zero
                            ? _findTable.FindTable(hand)
                            : hand.TableHwnd;
                        if (tableHwnd != IntPtr.Zero)
                        {
                            // The resolved handle is written back onto the hand before it goes to
                            // the table manager.
                            hand.TableHwnd = tableHwnd;
                            var tableHudManager = GetTableHudManager(tableHwnd, hand.Room);
                            tableHudManager.Log.LogMessage($"Starting task in OnHandAI hand#{hand.GameNumber}");
                            Task.Factory.StartNew(() => tableHudManager.OnHandAutoImported(hand));
                        }
                        else
                            LogSessions.Hud.LogErrorUnqiue(
                                string.Format("Can't find descriptor for table \"{0}\"", hand.TableName),
                                "hudcontroller.descriptor", Level.Warning);

                        // Marked known even when no table was found, so a repeated import of the
                        // same game skips this branch and goes to the showdown check below.
                        _knownHandNumbers.Add(hand.GameNumber);
                    }
                    else if (!hand.IsZoom && hand.Players.Any(x => !x.IsHero && x.IsCardsKnown) && hand.HasHero)
                    {
                        LogSessions.Hud.LogMessage($"Showing known pocket cards in HUD for processed hand #{hand.GameNumber} on table {hand.TableName}");
                        var tableHwnd =
                            hand.TableHwnd == IntPtr.Zero
                            ? _findTable.FindTable(hand)
                            : hand.TableHwnd;
                        if (tableHwnd != IntPtr.Zero)
                        {
                            hand.TableHwnd = tableHwnd;
                            // Unlike the first branch, this never creates a manager; with none
                            // registered for the window, nothing is shown.
                            var tableHudManager = TableHudManagers.GetValue(tableHwnd);

                            if (tableHudManager != null)
                            {
                                var info = ShowdownHudInfo.FromHand(hand);
                                // FromHand can return null, in which case the hand adds nothing to
                                // the HUD.
                                if (info != null)
                                {
                                    DispatcherHelper.InvokeIfNotSTA(() => tableHudManager.HandleNewShowdownInfo(info),
                                        DispatcherPriority.Normal);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged once per unique exception at Warning level and not rethrown, so the
                // auto-import caller continues.
                LogSessions.Hud.LogExceptionUnique("in HudManager.OnHandAutoImported", ex, null, Level.Warning);
            }
            finally
            {
                LogSessions.Hud.LeaveMethod("HM.OnHandAI");
            }
        }

        /// <summary>
        /// Monitor locks are re-entrant, so the callers above can call this while already holding
        /// the same lock. The room passed on the first call for a handle is the one the new manager
        /// is built with; later calls reuse it.
        /// </summary>
        private TableHudManager GetTableHudManager(IntPtr tableHwnd, Rooms room)
        {
            lock (_lockTableHudManagers)
            {
                if (!TableHudManagers.TryGetValue(tableHwnd, out var tableHudManager))
                    TableHudManagers.Add(tableHwnd, tableHudManager = new TableHudManager(tableHwnd, room, false));
                return tableHudManager;
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnTableClosed(IntPtr tableHwnd)
        {
            LogSessions.Hud.EnterMethod("HudManager.OnTableClosed");
            lock (_lockTableHudManagers)
            {
                var tableHudManager = TableHudManagers.GetValue(tableHwnd);
                if (tableHudManager != null)
                {
                    // Disposal runs on a pool task while removal is immediate, so a message
                    // arriving afterwards for the same handle creates a fresh manager.
                    Task.Run(() => tableHudManager.Dispose());
                    TableHudManagers.Remove(tableHwnd);
                }

                // Called whether or not a manager existed for the handle.
                _tablesPsdCache.HandleTableClosed(tableHwnd);
            }
            LogSessions.Hud.LeaveMethod("HudManager.OnTableClosed");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStatPageItemMovedInHud(StatPageItemMovedInHudEventArgs args)
        {
            // Every move event shifts the stored offset for the element's delta parameters and
            // saves the whole config straight away; the three handlers below do the same for
            // menus, showdown seats and boards.
            ConfigHudDeltas.I.ShiftDelta(args.StatPageItemViewLogical.HudDeltaParams, args.Delta);
            ConfigHudDeltas.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMenuMoved(HudMenuMovedEventArgs args)
        {
            ConfigHudDeltas.I.ShiftDelta(args.HudMenuLogical.HudDeltaParams, args.Delta);
            ConfigHudDeltas.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowdownSeatViewMoved(ShowdownSeatViewMovedEventArgs args)
        {
            ConfigHudDeltas.I.ShiftDelta(args.ViewLogical.HudDeltaParams, args.Delta);
            ConfigHudDeltas.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBoardMoved(ShowdownBoardViewMovedEventArgs args)
        {
            ConfigHudDeltas.I.ShiftDelta(args.ViewLogical.HudDeltaParams, args.Delta);
            ConfigHudDeltas.I.Save();
        }
    }
}
