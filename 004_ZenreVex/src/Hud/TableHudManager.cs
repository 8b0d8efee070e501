/*
 * Keeps the HUD of one table window in step with hands that arrive in two ways: dynamic message
 * sequences parsed into hands during play, and completed hands from auto import. Both paths take
 * the per-table lock, drop stale or irrelevant hands, build a HudData through HudDataHelper, and
 * then either create the HUD once or refresh it. The UI work is sent to the dispatcher and waited
 * on. CurrentHudData, the logical HUD and the view manager are the shared state that showdown
 * updates, table-stats toggles and profile switches later rebuild from. The update methods do
 * nothing until CreateHud has set IsHudCreated, and Dispose sets a flag that makes later hand
 * calls return early.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using CalsaLia.PokerMasterCore;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Entities;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.PokerMaster;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Per-table HUD controller; it also receives profile and game-type switches from the profile
    /// dialog through OnProfileSwitched and OnGameTypeSwitched.
    /// </summary>
    public class TableHudManager : ISwitchProfileDialogObserver, IDisposable
    {
        /// <summary>
        ///     Универсальный объект блокировки для всех потоков для изменения данных hud'а и операций с ним(Все что в
        ///     HandleDynamicHand очевидно). Так как все плохо с потокобезопасностью, можно гарантировать на на одну таблицу
        ///     работу одного потока.
        /// </summary>
        private readonly object _lockObject = new object();

        /// <summary>
        /// Set under _lockObject in Dispose; HandleDynamicMsg checks it without the lock, and
        /// HandleDynamicHand and OnHandAutoImported check it again inside the lock.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// When true, GetTableClientArea shrinks the window area to the replayer layout, and
        /// OnHandAutoImported no longer renames the log session after the table.
        /// </summary>
        public bool IsReplayer;

        public IntPtr TableHwnd { get; set; }

        public Rooms Room { get; set; }

        public FrameworkElement HudView;
        public Grid RootGrid;

        private HudData _hudData;
        /// <summary>
        ///     Последняя обработанная раздача
        /// </summary>
        public HudData CurrentHudData
        {
            get
            {
                return _hudData;
            }
            private set
            {
                _hudData = value;
            }
        }

        /// <summary>
        /// Passed to Hand.Process for each dynamic hand.
        /// </summary>
        private readonly IRegHelper _regHelper;
        /// <summary>
        /// Tracks the current dynamic game number and whether hero has folded in it; used to skip
        /// messages and to decide in IsHudDataOutdated whether shown data is stale.
        /// </summary>
        private readonly TableDynamicHandsFlow _tableDynamicHandsFlow;
        /// <summary>
        /// Becomes true only inside CreateHud's dispatcher callback when the view is created; while
        /// false, UpdateHudForNewHand and UpdateHudForHand return at once.
        /// </summary>
        public bool IsHudCreated;
        /// <summary>
        /// Rebuilt for each new hand in CreateHud and UpdateHudForNewHand, and updated in place by
        /// UpdateHudForHand for actions within the same hand.
        /// </summary>
        private HudViewLogical _logicalHud;

        /// <summary>
        ///     Последний (Текущий) обработанный индекс сообщения со стороматы по порядку за стол(они приходят всегда в одтон
        ///     поток)
        /// </summary>
        private int _lastProcessedMessageIndex;

        /// <summary>
        /// Stores game number of the latest dynamic hand the hud was updated for.
        /// </summary>
        private long _lastDynamicHudUpdatedHand;

        /// <summary>
        /// Игроки, которых стата отображается в табл.
        /// </summary>
        private List<string> _nicknamesInTableStatsMode;

        /// <summary>
        /// Shared cache keyed by TableHwnd; each incoming hand passes its player nicknames so
        /// departed players can be handled.
        /// </summary>
        private readonly TablesPsdCache _tablePsdCache;

        private TableHudViewManager _tableHudViewManager;
        /// <summary>
        /// Set when CreateHud stops because the hand's stakes exceed the license limits.
        /// </summary>
        private bool _heroSitedOutPerformed;

        /// <summary>
        /// One hand builder per SideSoftware, created lazily in GetHandFromMessageProvider and
        /// guarded by locking the dictionary itself rather than _lockObject.
        /// </summary>
        private readonly Dictionary<SideSoftware, HandFromMessageManager> _handFromMessagesProviders;

        /// <summary>
        /// Log session first named after the window handle; CreateHud and OnHandAutoImported later
        /// rename it to the table name.
        /// </summary>
        public SessionAdvanced Log;

        /// <summary>
        /// Stores latest game number where hud was updated from auto import.
        /// When an auto imported hand comes, we compare its gameNumber with this one. If it is less, then this hand won't be processed. 
        /// </summary>
        private long? _lastTableHudUpdatedHand;

        /// <summary>
        /// Only resolves shared services and sets up empty state; the HUD itself is created when
        /// the first usable hand arrives.
        /// </summary>
        public TableHudManager(IntPtr tableHwnd, Rooms room, bool isReplayer)
        {
            TableHwnd = tableHwnd;
            Room = room;
            IsReplayer = isReplayer;
            Log = LogSessions.GetSession($"Table {tableHwnd}");
            _regHelper = Workflow.Get<IRegHelper>();
            _tableDynamicHandsFlow = new TableDynamicHandsFlow();
            _tablePsdCache = Workflow.Get<TablesPsdCache>();
            _handFromMessagesProviders = new Dictionary<SideSoftware, HandFromMessageManager>();
            _nicknamesInTableStatsMode = new List<string>();
        }

        #region Оставьте этот метод, так кидаются исключения для AOP в TableHudManagerMethodHandler
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleDynamicMsg(DynamicMessagesSequence msg)
        {
            if (_isDisposed)
            {
                return;
            }
            
            Log.EnterMethod(string.Format("TableHudManager.HandleDynamicMsg {0}", msg.IndexString));
            Stopwatch sw = Stopwatch.StartNew();

            // GetHand and Process share one try. If GetHand throws, hand stays null and only an
            // error is logged. If Process throws, the already built hand is still passed to
            // HandleDynamicHand.
            Hand hand = null;
            try
            {
                hand = GetHandFromMessageProvider(msg.SideSoftware).GetHand(msg);
                hand.Process(_regHelper);
            }
            catch (Exception e)
            {
                Log.LogException("Exception in THM.HandleDynamicMsg", e);
            }

            if (hand == null)
            {
                Log.LogError("hand in null in THM.HandleDynamicMsg");
            }
            else
            {
                HandleDynamicHand(hand);
            }

            sw.Stop();
            Log.LeaveMethod(string.Format("TableHudManager.HandleDynamicMsg {0} {1}ms", msg.IndexString, sw.ElapsedMilliseconds));
        }
        #endregion

        /// <summary>
        ///     Handles each message header
        /// </summary>
        /// <param name="hand">
        ///     Hand filled with all data, necessary for action's processing
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleDynamicHand(Hand hand)
        {
            // Any exception inside the lock, including the ArgumentException below, is logged here
            // and not rethrown, so one bad message does not stop the caller.
            try
            {
                lock (_lockObject)
                {
                    Log.LogMessage(string.Format("Enter THM.HandleDynamicHand.lock for #{0}", hand.DynamicMessage?.IndexOverall));
                    if (_isDisposed)
                    {
                        return;
                    }

                    // Non-live hands are ordered by their message index, so a missing
                    // DynamicMessage cannot be ordered and is rejected.
                    if (hand.IsLive == false && hand.DynamicMessage == null) throw new ArgumentException("hand.DynamicMessage is null");
                    // Strict less-than: with _lastProcessedMessageIndex 7, index 5 is skipped, but
                    // another message with index 7 is processed again.
                    if (hand.IsLive == false && hand.DynamicMessage.IndexOnTable < _lastProcessedMessageIndex)
                    {
                        Log.LogWarning(string.Format(
                            "Skipping messagesSequence because older sequence has been already processed\r\nmsg.IndexOnTable={0}\r\n_lastProcessedMessageIndex={1}\r\n{2}",
                            hand.DynamicMessage.IndexOnTable, _lastProcessedMessageIndex, hand.DynamicMessage));
                        return;
                    }

                    // A live hand resets the index to 0, so the next dynamic message passes the
                    // ordering check whatever its index.
                    _lastProcessedMessageIndex = hand.IsLive ? 0 : (hand.DynamicMessage?.IndexOnTable ?? 0);
                    // On anonymous tables departed players are removed from the cache; on other
                    // tables the cache only checks the current seat list.
                    if (hand.IsAnonimousTable)
                    {
                        _tablePsdCache.RemoveLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));
                    }
                    else
                    {
                        _tablePsdCache.CheckLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));
                    }

                    // End the procedure if hero has already folded in this hand.
                    if (hand.IsZoom && hand.HeroPlayerByConfig != null && hand.HeroPlayerByConfig.IsFolded)
                    {
                        return;
                    }

                    // Once the flow has recorded hero's fold for this game number, every later
                    // message of the same game is ignored.
                    if (_tableDynamicHandsFlow.CurrentGamenumber == hand.GameNumber && _tableDynamicHandsFlow.IsHerosFoldHappened)
                    {
                        return;
                    }

                    // Registered before the hero-action and sit-out filters, so the flow knows the
                    // latest hand even when the HUD is not redrawn for it.
                    _tableDynamicHandsFlow.OnDynamicHandReceived(hand);

                    // In this mode the HUD is redrawn only when hero is to act: at the initial
                    // state hero must be the first player to act, and afterwards the last action's
                    // next player must be hero. Both are reference comparisons against
                    // HeroPlayerByConfig.
                    if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
                    {
                        if (hand.IsInInitialState && hand.FirstPlayerToAct != hand.HeroPlayerByConfig)
                        {
                            return;
                        }

                        if (!hand.IsInInitialState)
                        {
                            PlayerInHand nextPlayerToAct = hand.LastAction?.NextPlayerToAct;
                            if (nextPlayerToAct != hand.HeroPlayerByConfig)
                            {
                                // IS not hero's action
                                return;
                            }
                        }
                    }

                    // No HUD work while hero is sitting out.
                    if (hand.HeroPlayerSitOuted != null)
                    {
                        return;
                    }
                    
                    HudData hudData;
                    // Same game as the last dynamic update: the existing logical HUD is updated in
                    // place, a null result is ignored, and live unverified hands are skipped.
                    if (hand.GameNumber == _lastDynamicHudUpdatedHand)
                    {
                        // it's same hand as was last updated from dynamics
                        if (hand.IsLiveUnverified)
                        {
                            return;
                        }

                        hudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log, _nicknamesInTableStatsMode.ToList(),
                            null, null);
                        if (hudData != null)
                        {
                            hudData.TableHudManager = this;
                            UpdateHudForHand(hudData);
                            _lastDynamicHudUpdatedHand = hand.GameNumber;
                        }
                    }
                    else
                    {
                        // A new game: initial or live unverified hands get hand-start data, and a
                        // hand first seen mid-play gets data for its current action.
                        if (hand.IsInInitialState || hand.IsLiveUnverified)
                        {
                            hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Dynamic, hand.HeroPlayer, Log, _nicknamesInTableStatsMode.ToList(),
                                null, null);
                        }
                        else
                        {
                            hudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log, _nicknamesInTableStatsMode.ToList(),
                                null, null);
                        }

                        // Unlike the branch above, the result is used without a null check.
                        hudData.TableHudManager = this;
                        if (!IsHudCreated)
                        {
                            CreateHud(hudData);
                        }
                        else
                        {
                            UpdateHudForNewHand(hudData);
                        }

                        // Recorded even when CreateHud returned without creating the HUD; later
                        // messages of this game then take the same-hand branch, where
                        // UpdateHudForHand returns while IsHudCreated is false.
                        _lastDynamicHudUpdatedHand = hand.GameNumber;
                    }
                }
            }
            catch (Exception e)
            {
                Log.LogException("in TableHudManager.HandleDynamicHand", e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnHandAutoImported(ZenreVex.ParseAndProcess.Hand hand)
        {
            Log.EnterMethod("TableHudManager.OnHandAutoImported");
            lock (_lockObject)
            {
                // if name of this table changed (happens in Winamax)
                if (Log.Name != hand.TableName && !string.IsNullOrWhiteSpace(hand.TableName) && !IsReplayer)
                {
                    Log.Name = hand.TableName;
                }


                // Skip updating HUD if it was updated from auto import for a hand with bigger gamenumber earlier
                if (_lastTableHudUpdatedHand.HasValue && _lastTableHudUpdatedHand > hand.GameNumber)
                {
                    Log.LogMessage($"Skipping updating hud for auto imported hand #{hand.GameNumber} because HUD at this table has been updated for hand with bigger gamenumber #{_lastTableHudUpdatedHand}");
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                Log.LogMessage(string.Format("Entered lock in OnHandAutoImported hand#{0}", hand.GameNumber));
                // Checked after the game-number test, so a skipped hand on a disposed manager
                // still logs the skip message.
                if (_isDisposed)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }

                var hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.AutoImport, hand.HeroPlayer, Log, _nicknamesInTableStatsMode.ToList(), null, null);
                if (hudData == null)
                {
                    Log.LeaveMethod("TableHudManager.OnHandAutoImported");
                    return;
                }
                
                hudData.TableHudManager = this;


                if (hudData.Hand.IsAnonimousTable)
                {
                    _tablePsdCache.RemoveLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));
                }
                else
                {
                    _tablePsdCache.CheckLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));
                }

                if (!IsHudCreated)
                {
                    CreateHud(hudData);
                }
                else
                {
                    UpdateHudForNewHand(hudData);
                }
                // Stored only after the HUD was created or updated; the returns above leave it
                // unchanged.
                _lastTableHudUpdatedHand = hand.GameNumber;
            }

            Log.LeaveMethod("TableHudManager.OnHandAutoImported");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HandleNewShowdownInfo(ShowdownHudInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            Log.EnterMethod("TableHudManager.HandleNewShowdownInfo");

            if (_logicalHud != null)
            {
                _logicalHud.HandleShowdownHudInfoChanged(info);
                CurrentHudData.ShowdownHudInfo = info;

                if (_logicalHud.RequiresUpdate)
                {
                    UpdateHudForHand(this.CurrentHudData);
                }
            }
            
            Log.LeaveMethod("TableHudManager.HandleNewShowdownInfo");
        }

        /// <summary>
        /// Adds or removes the nickname without duplicates, copies the list onto CurrentHudData,
        /// lets the logical HUD react, then refreshes the view with a staleness check evaluated
        /// against CurrentHudData.
        /// </summary>
        public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsModeActivated)
        {
            lock (_lockObject)
            {
                if (isTableStatsModeActivated)
                {
                    _nicknamesInTableStatsMode.AddIfNotContains(nickname);
                }
                else
                {
                    _nicknamesInTableStatsMode.RemoveIfExists(nickname);
                }

                CurrentHudData.PlayersInTableStatsMode = _nicknamesInTableStatsMode.ToList();

                _logicalHud?.HandleTableStatsModeSwitch(nickname, isTableStatsModeActivated);
                _tableHudViewManager.OnHandUpdate(this.IsCurrentHudDataOutdated);
            }
        }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void CreateHud(HudData hudData)
        {
            if (hudData.Hand.TableName != null && hudData.Hand.TableName != Log.Name)
            {
                Log.Name = hudData.Hand.TableName;
            }

            Log.EnterMethod("TableHudManager.CreateHud " + hudData.Hand.DynamicMessage?.IndexString);
            Log.IncCounter("CreateHud calls");
            try
            {
                // Stake limits apply to every room except PokerMaster, whose hands need its own
                // active trial or subscription; an active trial or a replayer hand skips the limits.
                if (hudData.Hand.Room != Rooms.PokerMaster)
                {
                    // An active trial, or a hand from the replayer, skips the stake limits
                    // entirely.
                    bool isLisencense = LicenseProvider.TrialInfoAnswer != null &&
                         LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive ||
                         hudData.HandSource == HandSources.Replayer;

                    if (!isLisencense)
                    {
                        var hand = hudData.Hand;
                        SubscriptionInfo subscriptionInfo = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);

                        // With a live subscription, amounts are multiplied by 100 before comparing
                        // with its limits; a no-limit big blind of 0.5 gives 50, which is compared
                        // against NlCashMaxBb.
                        if (subscriptionInfo != null && subscriptionInfo.IsActive && subscriptionInfo.DateEnds > DateTime.Now)
                        {

                            if ((hand.IsTourney && hand.TournamentInfo.BuyIn * 100 > subscriptionInfo.MaxBuyinInCents) ||
                                (!hand.IsTourney && hand.IsLimit && hand.BBAmount * 100 > subscriptionInfo.LimCashMaxBb) ||
                                (!hand.IsTourney && !hand.IsLimit && hand.BBAmount * 100 > subscriptionInfo.NlCashMaxBb))
                            {
                                Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HH.ToString().GetStrokes().FirstOrDefault()));
                                _heroSitedOutPerformed = true; //or _isLicenseIgnored or whatever, cuz it's almost same
                                Log.LeaveMethod("TableHudManager.CreateHud " + hudData.Hand.DynamicMessage?.IndexString);
                                return;
                            }
                        }
                        else if ((hand.IsTourney && hand.TournamentInfo.BuyIn * 100 > 1300) ||
                            (!hand.IsTourney && hand.IsLimit && hand.BBAmount * 100 > 200) ||
                            (!hand.IsTourney && !hand.IsLimit && hand.BBAmount * 100 > 25))
                        {
                            Log.LogWarning("Out of stakes : " + (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                            _heroSitedOutPerformed = true; //or _isLicenseIgnored or whatever, cuz it's almost same
                            Log.LeaveMethod("TableHudManager.CreateHud " + hudData.Hand.DynamicMessage?.IndexString);
                            return;
                        }
                    }
                }
                else if (PokerMasterLicenseProvider.PokerMasterLicenseAnswer?.IsActive(LicenseProvider.Decryptor) != true)
                {
                    Log.LogWarning("No PokerMaster licence : " + hudData.Hand.TableTitle);
                    return;
                }

                // When the area cannot be read, nothing is created and IsHudCreated stays false,
                // so the next new hand calls CreateHud again.
                var windowArea = GetTableWindowArea(hudData);
                if (windowArea != null)
                {
                    _logicalHud = new HudViewLogical(hudData, HudScaleHelper.GetHudTableArea(windowArea.Value), this);

                    _tableHudViewManager = new TableHudViewManager { HudBaseController = Workflow.Get<global::HudBase.HudBaseController>() };
                    // Set before the UI call, so CurrentHudData holds this data even if Create
                    // fails below.
                    CurrentHudData = hudData;

                    // Wait blocks the calling thread, which holds _lockObject when called from the
                    // hand handlers, until the UI thread finishes creating the view.
                    DispatcherHelper.Invoke(() =>
                    {
                        try
                        {
                            _tableHudViewManager.Create(_logicalHud, hudData, Log);
                            IsHudCreated = true;
                        }
                        catch (Exception e)
                        {
                            // A failed creation leaves IsHudCreated false, so the next new hand
                            // tries CreateHud again.
                            Log.LogExceptionUnique("Failed to create HDD in  _tableHudViewManager.Create", e, null, Level.Warning);
                            IsHudCreated = false;
                        }
                    }).Wait();
                }
            }

            finally
            {
                Log.LeaveMethod("TableHudManager.CreateHud " + hudData.Hand.DynamicMessage?.IndexString);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHudForNewHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForNewHand calls");
            if (!IsHudCreated)
            {
                return;
            }

            Rect? windowArea = GetTableWindowArea(hudData);
            if (windowArea == null)
            {
                return;
            }

            HudTableArea hudTableArea = HudScaleHelper.GetHudTableArea(windowArea.Value);

            // The last showdown carries over to the next hand only when it is the showdown of the
            // dynamic hand on screen now; an older one is not carried again.
            if (CurrentHudData.ShowdownHudInfo != null && CurrentHudData.Hand.GameNumber == CurrentHudData.ShowdownHudInfo.Hand.GameNumber && CurrentHudData.Hand.IsDynamic)
            {
                hudData.ShowdownHudInfo = CurrentHudData.ShowdownHudInfo;
            }

            CurrentHudData = hudData;
            _logicalHud = new HudViewLogical(hudData, hudTableArea, this);

            DispatcherHelper.Invoke(() =>
            {
                _tableHudViewManager.OnNewHandReceived(_logicalHud, hudData, () => IsHudDataOutdated(hudData));
            }).Wait();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateHudForHand(HudData hudData)
        {
            Log.IncCounter("UpdateHudForHand calls");
            if (!IsHudCreated)
            {
                return;
            }

            _logicalHud.Update(hudData);
            CurrentHudData = hudData;
            DispatcherHelper.Invoke(() =>
            {
                _tableHudViewManager.OnHandUpdate(() => IsHudDataOutdated(hudData));
            }).Wait();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsHudDataOutdated(HudData hudData)
        {
            if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
            {
                return false;
            }

            var differentTableHand = _tableDynamicHandsFlow.GetLastHand();
            bool isCreatedByLatestDynamicHand = false;
            if (differentTableHand != null)
            {
                isCreatedByLatestDynamicHand = differentTableHand.GameNumber == hudData.Hand.GameNumber;
            }
            
            return
                !isCreatedByLatestDynamicHand &&
                hudData.Hand.IsDynamic &&
                !hudData.Hand.IsLastActionHerosFold() &&
                hudData.HandSource != HandSources.Replayer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCurrentHudDataOutdated()
        {
            return IsHudDataOutdated(CurrentHudData);
        }

        /// <summary>
        /// Get client area of the table window to attach hud
        /// Writes a message in logs and returns null if the area can't be obtained
        /// </summary>
        /// <param name="hudData"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Rect? GetTableWindowArea(HudData hudData)
        {
            var windowArea = WinApiHelper.GetClientArea(hudData.TableHwnd);

            if (windowArea == null)
            {
                ZenreVex.Common.LogSessions.GetSession(hudData.Hand.TableName ?? "UnknownTableName").LogWarning(
                    "Can't show hud for table because WinApiHelper.GetWindowArea returned null in TableHudController.CreateHud");

                return null;
            }

            if (hudData.HandSource == HandSources.Replayer)
            {
                // Subtract drop shadow area, раздачу сдвигаем вверх, чтобы осталось место для команд левел (под него подойдёт)
                windowArea = windowArea.Value.SubsctractMargin(MaterialDalronexDesign.MaterialWindow.ShadowMarginShift).ExtentTop(-30);

                // С учетом размера ZoomedHand
                if (hudData.ReplayerViewModel?.CurrentHand != null)
                {
                    windowArea = new Rect(
                    windowArea.Value.Left,
                    windowArea.Value.Top,
                    hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width,
                    hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height);
                }
            }

            return windowArea;
        }

        /// <summary>
        /// Same area calculation as GetTableWindowArea, but based on this manager's handle and
        /// CurrentHudData. Replayer windows shorter than 30 return null before the top edge is
        /// moved by 30.
        /// </summary>
        public Rect? GetTableClientArea()
        {
            var windowArea = WinApiHelper.GetClientArea(TableHwnd);
            if (windowArea == null)
            {
                return null;
            }

            if (!IsReplayer)
            {
                return windowArea;
            }

            if (windowArea.Value.Height < 30)
            {
                return null;
            }

            // Subtract drop shadow area, раздачу сдвигаем вверх, чтобы осталось место для команд левел (под него подойдёт)
            windowArea = windowArea.Value.SubsctractMargin(MaterialDalronexDesign.MaterialWindow.ShadowMarginShift).ExtentTop(-30);

            // С учетом размера ZoomedHand
            if (CurrentHudData?.ReplayerViewModel?.CurrentHand != null)
            {
                windowArea = new Rect(
                windowArea.Value.Left,
                windowArea.Value.Top,
                CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width,
                CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height);
            }


            return windowArea;
        }

        /// <summary>
        /// Returns the prescaled client area that HudScaleHelper derives from the table client
        /// area, or null when that area is unavailable.
        /// </summary>
        public Rect? GetTablePrescaleClientArea()
        {
            var windowArea = GetTableClientArea();
            if (windowArea == null)
            {
                return null;
            }
            
            return HudScaleHelper.GetHudTableArea(windowArea.Value).PrescaledClientArea;
        }

        /// <summary>
        /// Stores the chosen profile on the game type and saves the config before rebuilding the
        /// HUD with that profile.
        /// </summary>
        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            gameType.HudProfileId = profileId;
            ConfigGameTypes.I.RequiresProfilesDialog = true;
            ConfigGameTypes.I.Save();
            SetNewHudProfileInProxyAndSetIt(gameType, profileId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            // A game type not yet in the list is inserted at the front; the config is saved in
            // either case.
            if (!ConfigGameTypes.I.PreviousGameTypesInHud.Any(x => x.Equals(gameType)))
            {
                ConfigGameTypes.I.PreviousGameTypesInHud.InsertAndRefresh(0, gameType);
            }

            ConfigGameTypes.I.Save();
            SetNewHudProfileInProxyAndSetIt(gameType, profileId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetNewHudProfileInProxyAndSetIt(GameTypeOption gameType, int profileId)
        {
            HudData newHudData = null;
            if (CurrentHudData.IsInitialHandState)
            {
                newHudData = HudDataHelper.GetHudDataOnHandStart(CurrentHudData.Hand, CurrentHudData.HandSource, CurrentHudData.PlayerOnPrefferedSeat, Log, _nicknamesInTableStatsMode.ToList(), null, CurrentHudData.ReplayerViewModel);
            }
            else
            {
                newHudData = HudDataHelper.GetHudDataOnActionInHand(CurrentHudData.Hand, CurrentHudData.HandSource, CurrentHudData.PlayerOnPrefferedSeat, Log, _nicknamesInTableStatsMode.ToList(), null, CurrentHudData.ReplayerViewModel);
            }
            
            if (newHudData == null)
            {
                return;
            }

            newHudData.GameTypeOption = gameType;

            newHudData.HudProfile = Common.MultyEntityExtensions.GetEntity<HudProfile>(profileId);
            newHudData.HudPopupProxy = global::Common.Workflow.Get<HudProfileProxyProvider>().GetProxy(profileId);
            newHudData.TableHudManager = this;

            UpdateHudForNewHand(newHudData);
        }

        /// <summary>
        /// Returns the cached builder for this SideSoftware or creates one configured for the
        /// table's room; the dictionary lock keeps concurrent callers from adding the same key
        /// twice.
        /// </summary>
        public HandFromMessageManager GetHandFromMessageProvider(SideSoftware sideSoftware)
        {
            lock (_handFromMessagesProviders)
            {
                if (_handFromMessagesProviders.ContainsKey(sideSoftware))
                {
                    return _handFromMessagesProviders[sideSoftware];
                }

                var handFromMessageProvider = new HandFromMessageManager(Room, sideSoftware, HeronameProviderFactory.GetHeronameProvider(Room), TableTitleDataHelperFactory.GeTableTitleDataHelper(Room), VerifyTableTitleFactory.GetVerifyTableTitle(Room));
                _handFromMessagesProviders.Add(sideSoftware, handFromMessageProvider);

                return handFromMessageProvider;
            }
            
        }

        #region IDisposable Members

        /// <summary>
        /// Takes _lockObject, so it waits for any hand being handled. It marks the manager
        /// disposed, removes its log session, and disposes the view manager through the dispatcher,
        /// waiting when an operation is returned.
        /// </summary>
        public void Dispose()
        {
            lock (_lockObject)
            {
                _isDisposed = true;

                if (Log != null)
                {
                    LogSessions.RemoveSession(Log);
                }

                var operation = DispatcherHelper.InvokeIfNotSTA(() =>
                {
                    _tableHudViewManager?.Dispose();
                });

                if (operation != null)
                {
                    operation.Wait();
                }
            }
        }
        #endregion
    }

}
