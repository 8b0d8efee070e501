/*
 * Turns a string of two-character cards into a horizontal row of white tiles, each showing the
 * rank character and the suit's sign in the suit's colour.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;

namespace ZenreVex.Hud.Helpers
{
    /// <summary>
    /// Cards written two characters each ("AhKd") as a row of white tiles, the rank in the suit's
    /// colour followed by the suit's sign.
    /// </summary>
    public static class CardsStringToViewConverter
    {
        public static FrameworkElement Convert(string cards)
        {
            var panel = new StackPanel { Orientation = Orientation.Horizontal };
            // A trailing odd character is ignored, so "AhK" gives one tile.
            for (int i = 0; i + 1 < cards.Length; i += 2)
            {
                // The suit is lowercased, so "AH" draws like "Ah".
                char suit = char.ToLowerInvariant(cards[i + 1]);
                // Any suit character other than h, d or c draws as a black spade.
                panel.AddChild(new Border
                {
                    Background = Brushes.White,
                    CornerRadius = new CornerRadius(2),
                    Margin = new Thickness(1, 0, 1, 0),
                    Padding = new Thickness(2, 0, 2, 0),
                    Child = new TextBlock
                    {
                        Text = cards[i].ToString() + (suit == 'h' ? "\u2665" : suit == 'd' ? "\u2666" : suit == 'c' ? "\u2663" : "\u2660"),
                        FontWeight = FontWeights.Bold,
                        Foreground = suit == 'h' ? Brushes.Red : suit == 'd' ? Brushes.Blue : suit == 'c' ? Brushes.Green : Brushes.Black
                    }
                });
            }

            // An empty string gives an empty panel.
            return panel;
        }
    }
}
