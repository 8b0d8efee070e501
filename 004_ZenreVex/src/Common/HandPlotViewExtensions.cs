using System;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// The texts, amounts and text elements of the hand plot.
    /// </summary>
    public static class HandPlotViewExtensions
    {
        /// <summary>
        /// The hand plot's text of the key (its English text, e.g. "Raises to"), or the key itself
        /// when HandPlot.resx has none.
        /// </summary>
        public static string HandPlotViewLoc(this string key)
        {
            return PropertiesHelper<Properties.HandPlot>.GetValue(key) ?? key;
        }

        /// <summary>
        /// An amount in big blinds to one decimal: 2.54 gives 2.5.
        /// </summary>
        public static double RoundAmountInBb(this double amountInBb)
        {
            return Math.Round(amountInBb, 1);
        }

        public static Run AddRun(this TextBlock textBlock, string text, FontOptions font)
        {
            return textBlock.Inlines.AddRun(text).WithFontOptions(font);
        }

        public static TextBlock AddTextBlock(this Grid grid, string text, FontOptions font, int column, int row, int columnSpan = 1, int rowSpan = 1)
        {
            return grid.AddChild(new TextBlock { Text = text }.WithFontOptions(font), column, row, 0, columnSpan, rowSpan);
        }
    }
}
