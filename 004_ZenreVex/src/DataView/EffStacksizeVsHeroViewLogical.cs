/*
 * Shows the effective stack against Hero in big blinds, reading EffStacksizeVsHeroInBBDynamic and
 * reusing the base clamping, rounding and live updates.
 */
using ZenreVex.Model;
using System.Windows;

namespace ZenreVex.DataView
{
	public class EffStacksizeVsHeroViewLogical : StacksizeViewLogical
	{
		public EffStacksizeVsHeroViewLogical(SystemStatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
			: base(statCellContent, data, context)
		{
		}

		public override double? GetValue(StatisticsViewData data, StatisticsViewContext context)
			=> data.PlayerInHand?.EffStacksizeVsHeroInBBDynamic;

		public override string GetStatValueString(StatisticsViewData data, StatisticsViewContext context)
		{
			if (data.PlayerInHand is null || data.PlayerInHand.EffStacksizeVsHeroInBBDynamic is null)
				return "--";

			// A player's effective stack against himself has no meaning, so Hero's own cell shows
			// "--" instead of a number.
			if (data.PlayerInHand.IsHero)
				return "--";

			return base.GetStatValueString(data, context);
		}

		public override string StatName => "Effective stack size vs. Hero's stack in big blinds";
	}
}
