using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Opens the main statistics popup of a player: one tab per stat page of the popup profile,
    /// each showing its stats tables with the player's statistics of the game type.
    /// </summary>
    public static class StatisticsPopupService
    {
        /// <summary>
        /// The profile is the one given, else the first popup profile; the statistics are the ones
        /// given (psd), else the table's in table-stats mode, else the player's stored ones.
        /// </summary>
        public static void ShowMainPopup(PlayerAliasKey playerAliasKey, GameTypeOption gameType, StatisticsViewContext context,
            PopupProfile popupProfile, PlayerStatisticsData psd, bool isPinned)
        {
            popupProfile ??= Workflow.Get<Repository<PopupProfile>>()?.ListObjects.FirstOrDefault();
            if (popupProfile?.Popup == null || gameType == null)
                return;

            psd ??= context.TablePsd ?? PsdCacheHelper.GetPsd(playerAliasKey);
            var data = new StatisticsViewData
            {
                Psd = psd,
                PlayerAliasKey = playerAliasKey,
                GameTypeOption = gameType,
                HandsCount = psd?.GetHandsCount(gameType.Id) ?? 0,
                GameTypeStatData = psd?.GetGameTypeDataFull(gameType.Id),
                NoteGroups = context.NoteGroups
            };

            var view = new MainPopupView { DataContext = new MainPopupViewModel { Context = context } };
            var styles = new ResourceDictionary
            {
                Source = new Uri("pack://application:,,,/ZenreVex;component/src/DataView/MainPopupViewStyle.xaml")
            };
            view.Style = (Style)styles[typeof(MainPopupView)];
            foreach (var statPage in popupProfile.Popup.StatPages)
            {
                var pageLogical = new StatPageViewLogical();
                foreach (var table in statPage.StatPageItems.Select(x => x.Content).OfType<StatsTable>())
                    pageLogical.AddLogicalChild(new StatsTableViewLogical(table, data, context));

                view.Items.Add(new TabItem
                {
                    Header = (view.Items.Count + 1).ToString(),
                    Content = ManualTreeHelper.BuildVisualTree(null, pageLogical, null)
                });
            }

            var window = PopupWindow.Create(view).ToMoveWindowByLeftMouse(true);
            window.Title = playerAliasKey.TitleUncached;
            window.Show();
            if (isPinned)
                PinableWindowHelper.SetIsPinned(window, true);
        }
    }

    public class MainPopupViewModel
    {
        public StatisticsViewContext Context { get; set; }
    }

    /// <summary>
    /// Where the main popup puts its tabs.
    /// </summary>
    public enum PopupTabsPlacement
    {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
