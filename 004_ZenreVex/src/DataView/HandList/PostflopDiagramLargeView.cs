using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// A postflop diagram at full size: the filter's name, a row for each group with hands (its
    /// colour, abbreviation, name, hands and share), and under them the hands of one group. A
    /// click on a row lists that group's hands instead.
    /// </summary>
    public class PostflopDiagramLargeView : StackPanel
    {
        public PostflopDiagramLargeView(PostflopDiagramDataProxy dataProxy, IFocusedPlayerProvider focusedPlayerProvider, List<NoteGroup> noteGroups,
            StatisticsViewContext viewContext, int filterId, IEnumerable<HandViewProps> hands)
        {
            Background = "#FF252525".ToBrush();
            TextElement.SetForeground(this, "White".ToBrush());

            var filter = filterId.GetEntity<Filter>() ?? viewContext.RangeResearchReportCustomFilter;
            Children.Add(new TextBlock { Text = filter?.Name, FontWeight = FontWeights.Bold, Margin = new Thickness(4) });

            var handsHolder = new Border { Child = new HandListView(hands).RestrictHeight() };
            foreach (var cell in dataProxy.ListCellDataProxies.Where(x => x.HitedHandsCount > 0))
            {
                var row = new TextBlock { Margin = new Thickness(4, 1, 4, 1), Cursor = Cursors.Hand };
                row.Inlines.Add(new Run("\u25A0 ") { Foreground = cell.FilterGroup.Color.ToBrush() });
                row.Inlines.Add(new Run($"{cell.FilterGroup.Abbreviation}  {cell.FilterGroup.Name}  {cell.HitedHandsCount} ({(int)Math.Round(cell.HitedHandsCount * 100.0 / dataProxy.TotalHands)}%)"));
                row.MouseLeftButtonUp += (sender, e) =>
                {
                    handsHolder.Child = new HandListView(dataProxy.GetHandsForGroup(cell.GroupId)
                        .Select(h => HandViewProps.Create(h.Hand).Player(focusedPlayerProvider).Group(h.Group).Build()))
                        .RestrictHeight();
                    e.Handled = true;
                };
                Children.Add(row);
            }

            Children.Add(handsHolder);
        }
    }
}
