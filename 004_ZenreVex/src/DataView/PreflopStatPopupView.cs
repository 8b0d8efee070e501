using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The popup of a preflop (all its streets are preflop) stat: its filter's description, its value
    /// with cases and opportunities, and its value against the hero. The filter is the one of the id,
    /// else the one given (a range research report's custom filter, id 0). Light text, for the dark
    /// border it is shown in.
    /// </summary>
    public class PreflopStatPopupView : StackPanel
    {
        public PreflopStatPopupView(int filterId, StatisticsViewData data, StatisticsViewContext context, Filter filter)
        {
            Margin = new Thickness(6);
            TextElement.SetForeground(this, Brushes.WhiteSmoke);
            StatsTableCellPopupHelper.AddFilterStatLines(this, filterId.GetEntity<Filter>() ?? filter, data, context);
        }
    }
}
