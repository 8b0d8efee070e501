/*
 * Base for a text stat cell. Update stores the cell settings, data and context, builds the font,
 * computes StatValueString through the subclass, and may recolor the font from color ranges.
 * GetRootView creates a TextBlock, and UpdateRootView writes the stored text and font into it.
 * Update must run before either view method, because both read the text and font it sets.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public abstract class SystemStatViewLogical : FrameworkElementLogical
	{
		private SystemStatCellContent _stat;
		protected StatisticsViewData Data;
		private StatisticsViewContext _context;

		public FontOptions Font;
		public string StatValueString;

		public void Update(SystemStatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
		{
			_stat = statCellContent;
			Data = data;
			_context = context;
			// Font is rebuilt from the cell's options, or FontOptions.Default, on every call.
			// Range coloring below then applies on top of that fresh font.
			Font = (statCellContent.FontOptions ?? FontOptions.Default).Clone();

			StatValueString = GetStatValueString(data, context);

			if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0)
			{
				// When coloring depends on another stat and restrictions are applied, no range
				// color is set. The text is already computed above.
				if (statCellContent.ColorRangesDependancyId != 0 && context.IsRestrictionsApplied)
					return;

				// With a dependency id, the color follows the referenced stat in GameTypeStatData;
				// otherwise it follows this cell's own value. Under restrictions, only the first
				// two ranges are used.
				var color = statCellContent.ColorRangesDependancyId != 0
					? ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? _stat.ColorRanges.Take(2).ToList() : _stat.ColorRanges, Data.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)?.StatValueDouble())
					: ColorRangesHelper.GetColor(context.IsRestrictionsApplied ? _stat.ColorRanges.Take(2).ToList() : _stat.ColorRanges, GetValue(Data, _context));

				if (color != null)
					Font.Foreground = color;
			}
		}

		public abstract double? GetValue(StatisticsViewData data, StatisticsViewContext context);

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			var tb = (TextBlock)rootView;
			tb.Inlines.Clear();
			tb.Text = StatValueString;

			tb.WithFontOptions(Font);
			// A null foreground falls back to the default foreground color string.
			tb.Foreground = (tb.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush();
			return tb;
		}

		public override FrameworkElement GetRootView()
		{
			TextBlock tb = new TextBlock();

			UpdateRootView(tb);
			// A line height equal to the font size with BlockLineHeight stacks lines at exactly
			// the font size.
			tb.LineHeight = Font.FontSize;
			tb.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
			tb.ToolTip = StatName;

			return SetProperties(tb);
		}

		public abstract string GetStatValueString(StatisticsViewData data, StatisticsViewContext context);

		public abstract string StatName { get; }
	}
}
