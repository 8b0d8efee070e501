using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The popups of stats table cells: the popup profile assigned to a cell, and the figures of a
    /// cell's stat.
    /// </summary>
    public static class StatsTableCellPopupHelper
    {
        /// <summary>
        /// The stat pages of the assigned popup profile, shown for the same player; null when the
        /// profile is gone.
        /// </summary>
        public static PopupWindow GetAssignedPopupWindow(int popupId, StatisticsViewData data, StatisticsViewContext context)
        {
            var popup = popupId.GetEntity<PopupProfile>()?.Popup;
            if (popup == null)
                return null;

            return PopupWindow.Create(GetStatPagesView(popup, data, context)).ToCloseOnRightClick(true, null);
        }

        /// <summary>
        /// The popup's stat pages one under another, their stats tables showing the data.
        /// </summary>
        public static StackPanel GetStatPagesView(Popup popup, StatisticsViewData data, StatisticsViewContext context)
        {
            var pages = new StackPanel();
            foreach (var statPage in popup.StatPages)
            {
                var pageLogical = new StatPageViewLogical();
                foreach (var table in statPage.StatPageItems.Select(x => x.Content).OfType<StatsTable>())
                    pageLogical.AddLogicalChild(new StatsTableViewLogical(table, data, context));

                ManualTreeHelper.BuildVisualTree(pages, pageLogical, null);
            }

            return pages;
        }

        /// <summary>
        /// The stat's filter, its value with cases and opportunities, and its value against the hero.
        /// </summary>
        public static PopupWindow GetFilterStatPopupWindow(StatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
        {
            var panel = new StackPanel { Margin = new Thickness(6) };
            AddFilterStatLines(panel, statCellContent.EntityId.GetEntity<Filter>(), data, context);

            return PopupWindow.Create(panel).ToCloseOnRightClick(true, null);
        }

        /// <summary>
        /// The filter's description (when there is a filter), then the stat's value with cases and
        /// opportunities and, when the hero had some, its value against him.
        /// </summary>
        public static void AddFilterStatLines(Panel panel, Filter filter, StatisticsViewData data, StatisticsViewContext context)
        {
            if (filter != null)
                panel.Children.Add(filter.GetDescriptionView(true));

            var statData = data.StatData;
            if (statData != null)
            {
                var value = statData.StatValue;
                panel.Children.Add(new TextBlock { Text = $"{value.ValueString}% ({value.Cases.ToString(CultureInfo.InvariantCulture)}/{value.Opps.ToString(CultureInfo.InvariantCulture)})" });

                var vsHero = statData.VsHeroStatValue(context.HeroId);
                if (vsHero.Opps > 0)
                    panel.Children.Add(new TextBlock { Text = $"vs. Hero: {vsHero.ValueString}% ({vsHero.Cases.ToString(CultureInfo.InvariantCulture)}/{vsHero.Opps.ToString(CultureInfo.InvariantCulture)})" });
            }
        }

        /// <summary>
        /// A click on the element opens the assigned popup.
        /// </summary>
        public static void AssignPopupOnClick(FrameworkElement element, int popupId, StatisticsViewData data, StatisticsViewContext context)
        {
            element.MouseLeftButtonUp += (sender, e) =>
            {
                var window = GetAssignedPopupWindow(popupId, data, context);
                if (window == null)
                    return;

                window.Show();
                e.Handled = true;
            };
        }
    }
}
