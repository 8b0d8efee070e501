/*
 * Builds the text of one statistics-table cell for a filter's stat and wires its hover and click
 * popups. The constructor resolves the filter and calls Update, which reads the filter's StatData
 * and settings into public display fields: value strings, opportunity counts, vs-hero flags, fonts
 * and opacities. UpdateRootView and GetRootView turn those fields into runs in a TextBlock, and
 * AssignPopup attaches popups to the element. OnFilterDataChanged and
 * OnColoraDependancyFilterDataChanged refresh the fields when data changes and set RequiresUpdate
 * so the view is redrawn.
 */
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.DataView.LogicalTree.Helpers;
using ZenreVex.Model;


namespace ZenreVex.DataView
{
    public class FilterCellContentViewLogical : FrameworkElementLogical, IAssignPopupHelper
    {
        private readonly int m_bucketMin;
        private readonly int m_minMaxBucketSize;
        private readonly int m_minAmountEnabled;
        private readonly int m_maxAmountEnabled;

        private readonly Filter m_filter;

        public FontOptions Font;
        public FontOptions VsHeroFont;
        public string StatValueString;
        public bool ShowOpportunities;
        public int Opportunities;
        public FontOptions OpportunitiesFontOptions;
        public bool ShowVsHeroStatValue;
        public bool SubstituteByVsHero;
        public bool ShowVsHeroOpportunities;
        public string StatValueStringVsHero;
        public int OpportunitiesVsHero;

        private StatCellContent m_statCellContent;
        private StatisticsViewData m_data;
        private StatisticsViewContext m_context;
        private double Opacity;
        private double m_opacityVsHero;
        private bool m_isRestricted;

        /// <summary>
        /// The cell of a filter's stat; values show in full until a small sample lowers them.
        /// </summary>
        public FilterCellContentViewLogical(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            // Falls back to the context's custom filter when the entity id resolves to no Filter,
            // so m_filter may still be null; later code checks for that.
            m_filter = statCellContent.EntityId.GetEntity<Filter>() ?? context.RangeResearchReportCustomFilter;
            // Both opacities start at full and are reassigned on each Update.
            Opacity = 1;
            m_opacityVsHero = 1;
            Update(statCellContent, data, context);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            m_statCellContent = statCellContent;
            m_data = data;
            m_context = context;

            // Font and VsHeroFont come from Clone calls, so the color-range foregrounds set below
            // are written to these objects and not to statCellContent.FontOptions. VsHeroFont
            // differs from Font only by its underline until then.
            Font = (statCellContent.FontOptions ?? FontOptions.Default).Clone();
            VsHeroFont = Font.Clone();
            VsHeroFont.IsUnderlined = true;
            VerticalAlignment = statCellContent.VerticalAlignment;
            HorizontalAlignment = statCellContent.HorizontalAlignment;

            // A filter that depends on the board or on hole cards has no stat under applied
            // restrictions, so statData stays null and the cell shows "--".
            m_isRestricted = context.IsRestrictionsApplied &&
                m_filter != null &&
                (m_filter.DependsOnBoard() || m_filter.DependsOnHoleCardsPs());

            StatData statData = null;

            if (!m_isRestricted)
            {
                var gameTypeStatData = data.GameTypeStatData;
                if (gameTypeStatData != null)
                    statData = gameTypeStatData.GetStatData(statCellContent.EntityId);
            }

            // A missing stat, a missing filter, or a locked filter from a pack that has not been
            // bought all show "--" at small-sample opacity. The opportunity and vs-hero fields are
            // not reassigned on this path.
            if (statData == null || m_filter == null || (m_filter.IsLocked && !context.IsPackPurchased(m_filter.PackId)))
            {
                StatValueString = "--";
                Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
            }
            else
            {
                // A small sample is dimmed; once the sample grows the value shows in full again.
                Opacity = statData.Opportunities < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity
                    ? ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample
                    : 1;

                var statValue = StatValueHelper.GetStatValue(statData.Cases, statData.Opportunities);
                StatValueString = StatValueHelper.AddPrecedingZeroIfNeeded(statValue.ValueString, context);
                Opportunities = statValue.Opps;
                // Opportunities are shown only for small samples, up to MaxOppsToShowOpps. In the
                // HUD the HUD setting must also allow them.
                ShowOpportunities = statValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
                OpportunitiesFontOptions = new FontOptions
                {
                    FontSize = ConfigDataViewGeneral.I.OppsFontSize,
                    Foreground = ConfigDataViewGeneral.I.OppsForegroundBrush
                };

                var vsHeroStatValue = statData.VsHeroStatValue(context.HeroId);

                // The vs-hero value is shown beside the main value when it exists, the cell does
                // not opt out, auto vs-hero is on in the HUD or popup settings (whichever
                // applies), and its opportunities reach the minimum. For example, a minimum of 5
                // with 3 opportunities hides it.
                ShowVsHeroStatValue = vsHeroStatValue.Value != null && !m_statCellContent.DoNotShowVsHeroStatInScopes && (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) && vsHeroStatValue.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToShowAutoVsHero : ConfigPopupDataView.I.MinOppsToShowAutoVsHero);
                OpportunitiesVsHero = vsHeroStatValue.Opps;
                // The vs-hero part is dimmed by its own sample size, independently of the main
                // value. With a threshold of 10, 4 vs-hero opportunities dim it and 10 do not.
                m_opacityVsHero = OpportunitiesVsHero < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity
                    ? ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample
                    : 1;
                // Substitution has its own minimum and is off in hero-statistics mode. It can be
                // true together with ShowVsHeroStatValue; UpdateRootView then substitutes.
                SubstituteByVsHero = !context.IsHerosStatisticsMode && vsHeroStatValue.Value != null && !m_statCellContent.DoNotSubstituteByVsHeroStat && (context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) && vsHeroStatValue.Opps >= (context.IsHud ? ConfigHudDataView.I.MinOppsToSubstituteByAutoVsHero : ConfigPopupDataView.I.MinOppsToSubstituteByAutoVsHero);
                ShowVsHeroOpportunities = vsHeroStatValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps && (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);

                StatValueStringVsHero = StatValueHelper.AddPrecedingZeroIfNeeded(vsHeroStatValue.ValueString, context);
            }

            // Color ranges apply when the cell has any and either colors by its own value
            // (dependency id 0) or restrictions are off.
            if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0 &&
                (statCellContent.ColorRangesDependancyId == 0 || !context.IsRestrictionsApplied))
            {
                // Under restrictions only the first two ranges are used. The color is taken from
                // the cell's own value or from the dependency stat's value. A null result,
                // including one caused by missing data, keeps the current foreground.
                Font.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? (statCellContent.ColorRanges.Take(2).ToList()) : statCellContent.ColorRanges, statCellContent.ColorRangesDependancyId == 0 ? statData?.StatValue?.Value : data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ??
                                                    Font.Foreground;

                VsHeroFont.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? (statCellContent.ColorRanges.Take(2).ToList()) : statCellContent.ColorRanges, statCellContent.ColorRangesDependancyId == 0 ? statData?.VsHeroStatValue(context.HeroId)?.Value : data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble()) ??
                                                       VsHeroFont.Foreground;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            var textBlock = (TextBlock)rootView;
            // Clearing first lets this method be called again on the same TextBlock after
            // RequiresUpdate.
            textBlock.Inlines.Clear();

            // The note marker controller is attached to every cell except in a range research
            // report.
            if (!m_context.IsRangeResearchReport)
                StatNoteMarkerVisibilityController.SetStatNoteMarkerVisibilityController(textBlock, new StatNoteMarkerVisibilityController(textBlock, m_data, m_statCellContent.EntityId, m_bucketMin, m_minMaxBucketSize, m_minAmountEnabled, m_maxAmountEnabled));

            // Three layouts follow. Substitution shows only the underlined vs-hero value with a
            // leading space and optional count. A bare value is set as plain Text. Otherwise runs
            // are built: value, count, then the vs-hero part in parentheses.
            if (SubstituteByVsHero)
            {
                textBlock.Inlines.Add(new Run(" " + StatValueStringVsHero).WithFontOptions(VsHeroFont).WithForegroundOpacity(m_opacityVsHero));
                if (ShowVsHeroOpportunities)
                    textBlock.Inlines.Add(new Run(OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture)).WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(m_opacityVsHero));
            }
            else if (!ShowOpportunities && !ShowVsHeroStatValue)
            {
                textBlock.Text = StatValueString;
                // In the plain-text layout, opacity cannot be given per run. The foreground brush
                // is rebuilt from its string at the cell's opacity instead.
                textBlock.WithFontOptions(Font, null);
                textBlock.Foreground = (textBlock.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush(Opacity);
            }
            else
            {
                textBlock.Inlines.Add(new Run(StatValueString).WithFontOptions(Font).WithForegroundOpacity(Opacity));
                // With parentheses enabled, value "25", 12 opportunities and vs-hero "30" with 8
                // opportunities render as "25(12)(30(8))". Without them the result is "2512(308)".
                if (ShowOpportunities)
                    textBlock.Inlines.Add(new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) + Opportunities.ToString(CultureInfo.InvariantCulture) + (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null)).WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(Opacity));
                if (ShowVsHeroStatValue)
                {
                    textBlock.Inlines.Add(new Run("(").WithFontOptions(Font).WithForegroundOpacity(m_opacityVsHero));
                    textBlock.Inlines.Add(new Run(StatValueStringVsHero).WithFontOptions(VsHeroFont).WithForegroundOpacity(m_opacityVsHero));
                    if (ShowVsHeroOpportunities)
                        textBlock.Inlines.Add(new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) + OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture) + (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null)).WithFontOptions(OpportunitiesFontOptions).WithForegroundOpacity(m_opacityVsHero));
                    textBlock.Inlines.Add(new Run(")").WithFontOptions(Font).WithForegroundOpacity(m_opacityVsHero));
                }
            }

            return textBlock;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            TextBlock result = new TextBlock();

            // Runs are filled before the line settings are applied.
            UpdateRootView(result);
            // BlockLineHeight fixes each line to the main font size, so smaller opportunity runs
            // do not change the row height.
            result.LineHeight = Font.FontSize;
            result.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;

            return SetProperties(result);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AssignPopup(FrameworkElement element)
        {
            // An assigned popup opens on hover unless the settings open it on click, which is
            // handled at the end. The delegate runs only when the hover fires, so it reads the
            // data and settings as they are then.
            if (m_statCellContent.IsPopupAssigned && m_statCellContent.AssignedPopupId != 0 && !ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
                new PopupTreeController(element, delegate
                {
                    if (m_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                        return null;

                    // The context is cloned with IsHud cleared and IsAssignedPopup set, so the
                    // popup is built as a non-HUD popup without changing this cell's context.
                    return StatsTableCellPopupHelper.GetAssignedPopupWindow(m_statCellContent.AssignedPopupId, m_data, m_context.Clone().Do(x =>
                    {
                        x.IsHud = false;
                        x.IsAssignedPopup = true;
                    }));
                }, ConfigStatsPopupGeneral.HoverDelay(m_context.IsHud));
            else if (!m_isRestricted && (m_statCellContent.AssignedPopupId == 0 || !ConfigStatsPopupGeneral.I.HideDefaultPopupIfAssigned))
            {
                // With opportunities, the popup gets a cloned data object holding this filter's
                // current stat. With none, it falls back to the filter's description.
                if (Opportunities != 0)
                    new PopupTreeController(element, delegate
                    {
                        // Every hover delegate returns null when popups are disabled in the HUD,
                        // so no window opens.
                        if (m_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                            return null;

                        return StatsTableCellPopupHelper.GetFilterStatPopupWindow(m_statCellContent, m_data.Clone().WithStatData(m_data.GameTypeStatData.GetStatData(m_statCellContent.EntityId)), m_context.Clone(x => x.IsHud = false));
                    }, ConfigStatsPopupGeneral.HoverDelay(m_context.IsHud));
                else if (m_filter != null)
                    new PopupTreeController(element, delegate
                    {
                        if (m_context.IsHud && ConfigHudGeneral.I.DisablePopups)
                            return null;

                        // The description window can be moved with either mouse button and closes
                        // on right click.
                        return PopupWindow.Create(m_filter.GetDescriptionView(true)).ToMoveWindowByLeftMouse(true).ToMoveByRightMouse(true).ToCloseOnRightClick(true, null);
                    }, ConfigStatsPopupGeneral.HoverDelay(m_context.IsHud));
            }

            // This check is the reverse of the one at the top, so an assigned popup is attached
            // either on hover or on click, not both.
            if (m_statCellContent.IsPopupAssigned && m_statCellContent.AssignedPopupId != 0 && ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
                StatsTableCellPopupHelper.AssignPopupOnClick(element, m_statCellContent.AssignedPopupId, m_data, m_context.Clone(x => x.IsHud = false, x => x.IsAssignedPopup = true));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnColoraDependancyFilterDataChanged()
        {
            // Unlike Update, this uses the full ColorRanges list even under restrictions, and
            // always reads the dependency stat.
            string color = ColorRangesHelper.GetColor(m_statCellContent.ColorRanges, m_data.GameTypeStatData?.GetStatData(m_statCellContent.ColorRangesDependancyId)?.StatValueDouble());

            // With no matching range, the current colors are kept and no redraw is requested.
            if (color == null)
                return;

            // Both fonts get the new color if either differs, and RequiresUpdate triggers a
            // redraw.
            if (color != Font.Foreground || color != VsHeroFont?.Foreground)
            {
                Font.Foreground = color;
                if (VsHeroFont != null)
                    VsHeroFont.Foreground = color;

                RequiresUpdate = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnFilterDataChanged()
        {
            // When the view data holds no StatData, a clone is filled with this filter's stat from
            // the game-type data. Update is then rerun with that data, and m_data itself is not
            // replaced.
            Update(m_statCellContent, m_data.StatData != null ? m_data : m_data.Clone().WithStatData(m_data.GameTypeStatData?.GetStatData(m_statCellContent.EntityId)), m_context);

            RequiresUpdate = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            string str;
            // The text is used for inspection. For example, "30h[Name]" when substituted, "25
            // 30h[Name]" with vs-hero shown, and "25 [Name]" without it. The filter name becomes
            // "null" when there is no filter.
            if (SubstituteByVsHero)
                str = StatValueStringVsHero + "h";
            else
                str = StatValueString + " " + (ShowVsHeroStatValue ? StatValueStringVsHero + "h" : null);

            return str + "[" + (m_filter != null ? m_filter.Name : "null") + "]";
        }
    }
}
