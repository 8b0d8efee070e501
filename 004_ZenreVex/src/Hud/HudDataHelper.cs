/*
 * Builds the HudData snapshot that the HUD renders, either when a hand starts or after an action
 * in it. Both static builders resolve a HUD profile, falling back to the profile for the hand's
 * GameTypeOption, and check the replayer preconditions. They copy table and hand fields into a new
 * HudData. The action variant also runs every display filter of the profile's popup proxy through
 * a HandAnalyzer, and passes the per-player filter hits into each player's dynamic display data.
 * Both use the two static providers fetched from Workflow when the type is first used.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Model;
using Common;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.DataModel;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    public class HudDataHelper
    {
        private static readonly HudProfileProxyProvider hudProfileProxyProvider =
            Workflow.Get<HudProfileProxyProvider>();
        public static IProfileForGametypeProvider ProfileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();

        public static HudData GetHudDataOnHandStart(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat,
            SessionAdvanced logSes, List<string> playersInTableStatsMode,
            HudProfile hudProfile = null, ReplayerViewModel replayerHandViewModel = null)
        {
            // A missing profile is logged and gives null rather than an exception. The replayer
            // check below is only reached when a profile exists.
            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameTypeOption);
            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue("HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged", (string)null);
                return null;
            }

            if (handSource == HandSources.Replayer && replayerHandViewModel == null)
            {
                throw new InvalidOperationException("ReplayerViewModel should be specified for replayer HUD");
            }

            // At hand start there is no per-player dynamic data yet, so PlayerDynamicDisplayDatas
            // is null. IsInitialHandState is set to true.
            var newHudData = new HudData
            {
                Hand = hand,
                PlayersInTableStatsMode = playersInTableStatsMode,
                GameTypeOption = hand.GameTypeOption,
                IsInitialHandState = true,
                HandSource = handSource,
                HudProfile = hudProfile,
                ReplayerViewModel = replayerHandViewModel,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                PlayerDynamicDisplayDatas = null,
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? (hand.HeroPlayer ?? hand.HeroPlayerSitOuted),
                HudPopupProxy = hudProfileProxyProvider.GetProxy(hudProfile.Id),
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                DynamicMessage = hand.DynamicMessage,
                ShowdownHudInfo = Entities.ShowdownHudInfo.FromHand(hand)
            };

            return newHudData;
        }

        public static HudData GetHudDataOnActionInHand(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat,
            SessionAdvanced logSes, List<string> playersInTableStatsMode, HudProfile hudProfile = null,
            ReplayerViewModel replayerHandViewModel = null)
        {
            // A zero handle is rejected by exception before any other check. Replayer hands
            // without a view model throw as well.
            if (hand.TableHwnd == IntPtr.Zero)
                throw new InvalidOperationException("hand.TableHwnd can't be zero");

            if (handSource == HandSources.Replayer)
            {
                if (replayerHandViewModel == null)
                    throw new InvalidOperationException("ReplayerViewModel should be specified for replayer HUD");
            }

            // This profile check comes after the throwing checks, so a bad handle still throws
            // even when no profile exists.
            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameTypeOption);
            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue("HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged", (string)null);
                return null;
            }

            var popupProxy = hudProfileProxyProvider.GetProxy(hudProfile.Id);
            // A new analyzer is built on every call, so filter hits reflect only the current state
            // of the hand.
            var handAnalyzer = new HandAnalyzer(hand, new ActionHitsRanges());
            var playersHitedFilters = new Dictionary<string, List<int>>();
            // With no popup proxy, playersHitedFilters stays empty and no filters are checked.
            if (popupProxy != null)
            {
                foreach (var filterCheckProxy in popupProxy.DisplayFiltersProxies)
                {
                    var caseCheckKeyHits = handAnalyzer.CheckCases(filterCheckProxy);
                    // Each nickname returned by CheckCases collects the BaseFilter.Id of each
                    // filter it hit. For example, filter 7 returning Bob and filter 9 returning
                    // Bob and Ann gives Bob: 7, 9 and Ann: 9.
                    caseCheckKeyHits?.ForEach(x => playersHitedFilters.AddOrAddToList(x, filterCheckProxy.BaseFilter.Id));
                }
            }

            var newHudData = new HudData
            {
                Hand = hand,
                PlayersInTableStatsMode = playersInTableStatsMode,
                HandSource = handSource,
                HudProfile = hudProfile,
                GameTypeOption = hand.GameTypeOption,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                ReplayerViewModel = replayerHandViewModel,
                PlayerDynamicDisplayDatas = hand.Players.Select(x =>
                    PlayerDynamicDisplayDataHelper.GetData(hand, x, playersHitedFilters.GetValue(x.Nickname))).ToList(),
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? (hand.HeroPlayer ?? hand.HeroPlayerSitOuted),
                HudPopupProxy = popupProxy,
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                PlayersHitedFilters = playersHitedFilters,
                DynamicMessage = hand.DynamicMessage
            };

            return newHudData;
        }
    }
}
