/*
 * Shows a hand's history text in a new window as a read-only, monospaced text box that scrolls
 * both ways when the text overflows; topMost keeps the window above others.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Shows a hand's history text in a window of its own.
    /// </summary>
    public class ShowHandHistoryService : IShowHandHistoryService
    {
        public void ShowHandHistory(string hh, bool topMost = false)
        {
            // Show returns at once without waiting, so each call opens another window.
            new Window
            {
                Width = 600,
                Height = 500,
                Topmost = topMost,
                Content = new TextBox
                {
                    Text = hh,
                    IsReadOnly = true,
                    FontFamily = new System.Windows.Media.FontFamily("Consolas"),
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
                }
            }.Show();
        }
    }
}
