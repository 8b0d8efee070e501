using System;
using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Where and how statistics are shown (HUD, popup, replayer, range research report...) and
    /// for whom; the view logicals read it, the HUD gives each player's panels a clone of its own.
    /// </summary>
    public class StatisticsViewContext
    {
        public bool IsHud;
        public bool IsInnerPopup;
        public bool IsReplayer;
        public bool IsLive;
        public bool IsAnonimousTable;
        public bool IsHudOnHero;
        public bool IsTableStatsMode;
        public bool IsStatisticsProhibited;
        public bool IsRestrictionsApplied;
        public bool IsPreflopChartsRestricted;
        public bool IsHerosStatisticsMode;
        public bool IsRangeResearchReport;
        public bool IsAssignedPopup;
        public bool IsOpenedFromPlayersList;
        public bool IsDynamicHudEnabled;

        /// <summary>
        /// The hero whose vs-hero figures are shown; 0 for all heroes.
        /// </summary>
        public byte HeroId;

        /// <summary>
        /// The statistics gathered at this table, shown in table-stats mode.
        /// </summary>
        public PlayerStatisticsData TablePsd;

        public List<NoteGroup> NoteGroups;

        /// <summary>
        /// The HUD of the table the statistics are shown at; null outside the HUD.
        /// </summary>
        public Hud.TableHudManager TableHudManager;

        public Filter RangeResearchReportCustomFilter;

        /// <summary>
        /// The popup whose stat pages show a range research report's statistics.
        /// </summary>
        public Popup RangeResearchReportPopup;

        public NicknameRoom? Player;
        public PlayerAliasKey? PlayerAliasKey;

        /// <summary>
        /// The alias key put aside while the panel shows the single player in table-stats mode.
        /// </summary>
        public PlayerAliasKey? PlayerAliasKeyBuf;

        /// <summary>
        /// Whether the pack of a locked filter is bought; licence checks decide.
        /// </summary>
        public bool IsPackPurchased(string packId)
        {
            return LicenseProvider.IsPackPurchased(packId);
        }

        public StatisticsViewContext Clone()
        {
            return (StatisticsViewContext)MemberwiseClone();
        }

        public StatisticsViewContext Clone(params Action<StatisticsViewContext>[] changes)
        {
            StatisticsViewContext clone = Clone();
            foreach (var change in changes)
                change(clone);
            return clone;
        }

        public StatisticsViewContext WithPlayer(NicknameRoom player)
        {
            Player = player;
            return this;
        }

        public StatisticsViewContext TableStatsMode(bool isTableStatsMode)
        {
            IsTableStatsMode = isTableStatsMode;
            return this;
        }
    }
}
