using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.LogicalTree.Helpers;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A stats table as the HUD and the popups show it: a grid of the table's size holding one
    /// bordered cell per table cell, with the view logical of the cell's content inside.
    /// </summary>
    public class StatsTableViewLogical : GridLogical
    {
        public readonly StatsTable StatTable;

        private readonly StatisticsViewData _data;
        private readonly StatisticsViewContext _context;

        /// <summary>
        /// The cells taken out when the player folded, kept to put back on a rollback.
        /// </summary>
        private readonly List<FrameworkElementLogical> _cellsRemovedDueToPlayerFold = new List<FrameworkElementLogical>();

        public StatsTableViewLogical(StatsTable statTable, StatisticsViewData data, StatisticsViewContext context)
        {
            StatTable = statTable;
            _data = data;
            _context = context;

            AddColumns(statTable.ColumnCount);
            AddRows(statTable.RowCount);

            foreach (var cell in statTable.CellsSorted)
            {
                // Where statistics are prohibited only the cells marked to show anyway remain.
                if (context.IsStatisticsProhibited && !cell.ShouldBeShownIfStatisticsProhibited)
                    continue;

                var content = CreateContentLogical(cell.Content);
                if (content == null)
                    continue;

                var border = new BorderLogical { AssignPopupHelper = content as IAssignPopupHelper };
                border.SetColumnRow(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
                border.AddLogicalChild(content);
                AddLogicalChild(border);
            }
        }

        public bool HasRemovedCellsDueToPlayerFold => _cellsRemovedDueToPlayerFold.Count > 0;

        /// <summary>
        /// The cells that stay after the player folds: those of the hand being played (stack
        /// sizes), not of his stored statistics.
        /// </summary>
        public bool HasCellsToShowAfterFold()
        {
            return Children.Any(IsShownAfterFold);
        }

        public void OnPlayerFolded()
        {
            foreach (var cell in Children.Where(x => !IsShownAfterFold(x)).ToList())
            {
                _cellsRemovedDueToPlayerFold.Add(cell);
                RemoveLogicalChild(cell);
            }

            RequiresUpdate = true;
        }

        /// <summary>
        /// Puts back the cells taken out on a fold, e.g. when the replayer steps back before it.
        /// </summary>
        public void OnPlayerFoldRollback(PlayerDynamicDisplayData displayData)
        {
            foreach (var cell in _cellsRemovedDueToPlayerFold)
            {
                cell.IsRemovedFromVisualTree = false;
                AddLogicalChild(cell);
            }

            _cellsRemovedDueToPlayerFold.Clear();
            RequiresUpdate = true;
        }

        /// <summary>
        /// The cells' texts row by row, cells split by tabs (for the log).
        /// </summary>
        public string GetCellsString()
        {
            var sb = new StringBuilder();
            foreach (var row in Children.GroupBy(x => x.Row).OrderBy(x => x.Key))
            {
                sb.AppendLine(string.Join("\t", row.OrderBy(x => x.Column).Select(x => x.FirstChild?.ToString())));
            }

            return sb.ToString();
        }

        private static bool IsShownAfterFold(FrameworkElementLogical cell)
        {
            return cell.FirstChild is SystemStatViewLogical;
        }

        private FrameworkElementLogical CreateContentLogical(ProtoObject content)
        {
            switch (content)
            {
                case TextCellContent text:
                    return string.IsNullOrEmpty(text.Text) ? null : new TextCellContentViewLogical(text);
                case SystemStatCellContent systemStat:
                    return CreateSystemStatLogical(systemStat);
                case StatCellContent<Filter> filterStat:
                    return new FilterCellContentViewLogical(filterStat, _data, _context);
                case PostflopDiagramCellContent diagram:
                    // A table's diagram cell names no board group or sizing filter.
                    return new PostflopDiagramViewLogical(diagram, _data.Clone().WithStatData(_data.GameTypeStatData?.GetStatData(diagram.FilterId)), _context, 0, 0);
                default:
                    return null;
            }
        }

        private FrameworkElementLogical CreateSystemStatLogical(SystemStatCellContent content)
        {
            switch (content.Stat)
            {
                case SystemStats.EffStacksizeInBb:
                    return new EffStacksizeViewLogical(content, _data, _context);
                case SystemStats.EffStacksizeVsHeroInBb:
                    return new EffStacksizeVsHeroViewLogical(content, _data, _context);
                default:
                    return new StacksizeViewLogical(content, _data, _context);
            }
        }
    }

    /// <summary>
    /// A caption cell of a stats table.
    /// </summary>
    public class TextCellContentViewLogical : FrameworkElementLogical
    {
        public readonly string Text;

        public TextCellContentViewLogical(TextCellContent content)
        {
            Text = content.Text;
            VerticalAlignment = VerticalAlignment.Center;
            HorizontalAlignment = HorizontalAlignment.Center;
        }

        public override FrameworkElement GetRootView()
        {
            return SetProperties(new TextBlock { Text = Text }.WithFontOptions(FontOptions.Default));
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
