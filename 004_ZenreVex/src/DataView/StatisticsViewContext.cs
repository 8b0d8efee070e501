using System;
using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Where and how the statistics views are shown (HUD, popup, replayer, range research...), handed
    /// down the view tree with the data.
    /// </summary>
    public class StatisticsViewContext
    {
        public bool IsHud;
        public bool IsInnerPopup;
        public bool IsReplayer;
        public bool IsAnonimousTable;
        public bool IsHudOnHero;
        public bool IsTableStatsMode;
        public bool IsStatisticsProhibited;
        public bool IsRestrictionsApplied;
        public bool IsPreflopChartsRestricted;
        public bool IsLive;
        public bool IsHerosStatisticsMode;
        public bool IsRangeResearchReport;
        public bool IsAssignedPopup;
        public bool IsOpenedFromPlayersList;
        public bool IsDynamicHudEnabled;

        public byte HeroId;

        /// <summary>
        /// The statistics gathered at this table, shown in table-stats mode.
        /// </summary>
        public PlayerStatisticsData TablePsd;

        public List<NoteGroup> NoteGroups;

        public Filter RangeResearchReportCustomFilter;

        public NicknameRoom? Player;

        public PlayerAliasKey? PlayerAliasKey;

        /// <summary>
        /// The alias key kept aside while table-stats mode narrows PlayerAliasKey to one player.
        /// </summary>
        public PlayerAliasKey? PlayerAliasKeyBuf;

        /// <summary>
        /// The HUD's stack-size updates, which the stack-size cells follow; null outside the HUD.
        /// </summary>
        public PlayerStacksizeDataChangedEventAggregator PlayerStacksizeDataChangedEventAggregator;

        public bool IsPackPurchased(string packId)
        {
            return LicenseProvider.IsPackPurchased(packId);
        }

        /// <summary>
        /// A shallow copy: lists and data are shared.
        /// </summary>
        public StatisticsViewContext Clone()
        {
            return (StatisticsViewContext)MemberwiseClone();
        }

        /// <summary>
        /// A copy with each change applied in turn.
        /// </summary>
        public StatisticsViewContext Clone(params Action<StatisticsViewContext>[] changes)
        {
            var clone = Clone();
            foreach (var change in changes)
                change(clone);
            return clone;
        }

        public StatisticsViewContext TableStatsMode(bool isTableStatsMode)
        {
            IsTableStatsMode = isTableStatsMode;
            return this;
        }

        public StatisticsViewContext WithPlayer(NicknameRoom player)
        {
            Player = player;
            return this;
        }
    }
}
