using System;
using System.Collections.Generic;
using System.Linq;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Hud.Entities;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer;

namespace ZenreVex.Hud
{
    /// <summary>
    /// What a table's HUD is built from for one state of a hand: the hand, the HUD profile of its
    /// game type, the players' dynamic display data and the showdown to show.
    /// </summary>
    public class HudData
    {
        public Hand Hand;
        public HandSources HandSource;
        public bool IsInitialHandState;
        public GameTypeOption GameTypeOption;
        public HudProfile HudProfile;
        public HudProfileProxy HudPopupProxy;
        public PopupProfile MainPopupProfile;
        public ReplayerViewModel ReplayerViewModel;
        public IntPtr TableHwnd;
        public string TableName;
        public List<PlayerDynamicDisplayData> PlayerDynamicDisplayDatas;
        public PlayerInHand PlayerOnPrefferedSeat;
        public DynamicMessagesSequence DynamicMessage;
        public ShowdownHudInfo ShowdownHudInfo;

        /// <summary>
        /// The ids of the display filters each player (by nickname) hit in this hand.
        /// </summary>
        public Dictionary<string, List<int>> PlayersHitedFilters;

        /// <summary>
        /// The players whose panels show the statistics gathered at this table.
        /// </summary>
        public List<string> PlayersInTableStatsMode;

        public TableHudManager TableHudManager;

        public GameTypeInHand GameType => Hand.GameType;

        /// <summary>
        /// The profile's panels that the player gets, by their display options, from the player's
        /// statistics (hands count, fish or reg, game type data) and the hand as it stands.
        /// </summary>
        public List<StatPageItem> GetStatPageItemsToShow(PlayerInHand player, int handsCount, bool isFish,
            GameTypeStatData gameTypeStatData, bool isStatisticsProhibited)
        {
            bool isOnPreferredSeat = player.Nickname == PlayerOnPrefferedSeat?.Nickname;
            PlayerDynamicDisplayData displayData = PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == player.Nickname);

            return HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems).Where(statPageItem =>
            {
                if (isOnPreferredSeat && statPageItem.ShowOnHero() == false)
                    return false;

                if (isStatisticsProhibited && statPageItem.ShouldBeShownIfStatisticsProhibited == false)
                    return false;

                if (statPageItem.DisplayOptions == null)
                    return true;

                int contentFilterId = statPageItem.ContentFilterId ?? 0;
                if (IsInitialHandState || Hand.IsInInitialState)
                    return DisplayOptionsHelper.HitsOnHandStart(Hand, player, PlayerOnPrefferedSeat, statPageItem.DisplayOptions,
                        handsCount, isFish, gameTypeStatData, contentFilterId);

                return DisplayOptionsHelper.HitsInitialOptions(Hand, player, PlayerOnPrefferedSeat, statPageItem.DisplayOptions,
                           handsCount, isFish, gameTypeStatData, contentFilterId) &&
                       DisplayOptionsHelper.HitsDynamicOptions(statPageItem.DisplayOptions, displayData);
            }).ToList();
        }

        public bool IsInTableStatsMode(string nickname)
        {
            return PlayersInTableStatsMode != null && PlayersInTableStatsMode.Contains(nickname);
        }

        public void LogPlayerDynamicDisplayDatas(SessionAdvanced session)
        {
            if (PlayerDynamicDisplayDatas == null || !session.IsOn())
                return;

            var context = new InspectorViewerContext();
            PlayerDynamicDisplayDatas.ForEach(x => x.Log(context));
            session.LogCustomContext("PlayerDynamicDisplayDatas", LogEntryType.Text, context);
        }
    }
}
