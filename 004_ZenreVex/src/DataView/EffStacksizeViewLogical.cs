/*
 * Shows the effective stack size in big blinds, using the stack-size cell's formatting and
 * stack-change subscription but reading EffStacksizeInBBDynamic instead.
 */
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class EffStacksizeViewLogical : StacksizeViewLogical
	{
		public EffStacksizeViewLogical(SystemStatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
			: base(statCellContent, data, context)
		{
		}

		public override double? GetValue(StatisticsViewData data, StatisticsViewContext context)
			=> data.PlayerInHand?.EffStacksizeInBBDynamic;

		public override string StatName => "Effective stack size in big blinds";
	}
}
