/*
 * Builds the run-it-twice section of a hand plot as a stacked panel. It has a top divider and a
 * dark background, then a two-row grid. Each row shows a run label beside a card view of the
 * shared board followed by that run's cards. The constructor only stores the data, so nothing is
 * shown until Populate is called, and each extra call appends another full set of children.
 */
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Game;

namespace ZenreVex.DataView
{
    public class HandPlotRunItTwiceView : StackPanel
    {
        private readonly RunItTwiceHandPlotInfo _runItTwice;

        public HandPlotRunItTwiceView(RunItTwiceHandPlotInfo runItTwice)
        {
            _runItTwice = runItTwice;
        }

        public void Populate()
        {

            var separator = new Separator
            {
                Background = "#424242".ToBrush(),
                Height = 1
            };

            this.Children.Add(separator);

            this.Background = "#2C2C2C".ToBrush();

            // The auto-width first column sizes to the longer label, and the second column takes
            // the rest for the cards.
            var grid = new Grid() { Margin = new Thickness(20, 12, 20, 12) };
            grid.AddColumn(GridUnitType.Auto);
            grid.AddColumn();
            grid.AddRow(GridUnitType.Auto);

            this.Children.Add(grid);
            grid.AddChild(new TextBlock() { Text = Properties.HandPlot.FirstRun.ToUpper() }.WithFontOptions(HandPlotView.TitleFont), 0, 0).AlignLeftCenter().WithMargin(0, 0, 0, 12);

            // The board is built from the base board plus the first run's cards, so both runs show
            // the same leading cards.
            grid.AddChild(HandPlotView.CreateCardsView(_runItTwice.BaseBoard + _runItTwice.FirstRunCards).WithMargin(20, 0, 0, 12).AlignLeftCenter(), 1, 0);
            grid.AddRow(GridUnitType.Auto);
            grid.AddChild(new Separator
            {
                Background = "#424242".ToBrush(),
                Height = 1
            }, 0, 0, 0, 2, 1).AlignBottom().WithMargin(-20, 0, -20, 0);

            // The 12-unit top margin mirrors the first row's bottom margin and leaves even space
            // around the divider.
            grid.AddChild(new TextBlock { Text = Properties.HandPlot.SecondRun.ToUpper() }.WithFontOptions(HandPlotView.TitleFont), 0, 1).AlignLeftCenter().WithMargin(0, 12, 0, 0);
            grid.AddChild(HandPlotView.CreateCardsView(_runItTwice.BaseBoard + _runItTwice.SecondRunCards).WithMargin(20, 12, 0, 0).AlignLeftCenter(), 1, 1);
        }
    }
}
