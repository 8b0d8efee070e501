using System.Windows;
using ZenreVex.DataView;

namespace ZenreVex.Hud.Helpers
{
    /// <summary>
    /// Cards written two characters each ("AhKd") as the hand plot shows them.
    /// </summary>
    public static class CardsStringToViewConverter
    {
        public static FrameworkElement Convert(string cards)
        {
            return HandPlotView.CreateCardsView(cards);
        }
    }
}
