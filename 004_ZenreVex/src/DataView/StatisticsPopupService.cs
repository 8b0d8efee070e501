using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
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

            var noteBox = CreateNoteBox(playerAliasKey);
            view.Items.Add(new TabItem { Header = Properties.Common.Notes, Content = noteBox });

            var window = PopupWindow.Create(view).ToMoveWindowByLeftMouse(true);
            window.Title = playerAliasKey.TitleUncached;
            window.Closed += (s, e) => SaveNote(playerAliasKey, noteBox);
            window.Show();
            if (isPinned)
                PinableWindowHelper.SetIsPinned(window, true);
        }

        /// <summary>
        /// The player's note that no stat is named in, where hands can be dropped.
        /// </summary>
        private static NoteBox CreateNoteBox(PlayerAliasKey playerAliasKey)
        {
            var noteBox = new NoteBox { PlayerInFocus = playerAliasKey, MinHeight = 120 };
            Note note = PlayerAliasNotesProvider.GetNotes(playerAliasKey).Notes.FirstOrDefault(x => x.FilterId == 0);
            noteBox.SetDocument(new NoteDocumentConverter(playerAliasKey).Convert(note?.NoteBoxData));
            return noteBox;
        }

        private static void SaveNote(PlayerAliasKey playerAliasKey, NoteBox noteBox)
        {
            if (!noteBox.IsDirty)
                return;

            // The note is replaced by a new one: an alias's notes are its accounts' own objects.
            PlayerNotes notes = PlayerAliasNotesProvider.GetNotes(playerAliasKey);
            Note old = notes.Notes.FirstOrDefault(x => x.FilterId == 0);
            notes.Notes.Remove(old);
            notes.Notes.Add(new Note
            {
                Id = old?.Id ?? Guid.NewGuid(), NoteGroupId = old?.NoteGroupId ?? Guid.Empty, NoteGroupName = old?.NoteGroupName,
                NoteBoxData = new NoteDocumentConverter(playerAliasKey).Convert(noteBox.Document), DateWritten = DateTime.Now
            });
            PlayerAliasNotesProvider.SaveNotes(notes);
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
