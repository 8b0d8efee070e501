/*
 * One-time migration that adds Straddle to filter actions covering exactly the ten non-straddle
 * seats, for filters not yet flagged whose file exists and was last written before a fixed cutoff.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex
{
	public class Update3_2_1_177 : IUpdateStartupHandler
	{
		public string Version => "3.2.1.177";

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnUpdatedFirstRun()
		{
			UpdateFilters();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateFilters()
		{
			Workflow.Get<Repository<Filter>>().ListObjects
				.Where(x => !x.IsUpdatedIn3_2_1_177)
				.ForEach(x =>
				{
					var filePath = x.GetFilePath();
					// The loop runs at most once, with break as an early exit; filters skipped
					// here stay unflagged, so a later call checks them again.
					while (true)
					{
						if (filePath == null || !File.Exists(filePath) || File.GetLastWriteTime(filePath) >= new DateTime(2018, 1, 10))
							break;
						
						// Only exact matches change: an action with all ten seats gains Straddle,
						// while one with just BTN|SB is left alone.
						x.GetAllActions().Where(y => y.Positions == (
							Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 |
							Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB))
							.ForEach(y =>
							{
								y.Positions = Positions.Straddle |
								              Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 |
								              Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
							});
						x.IsUpdatedIn3_2_1_177 = true;
						x.SaveEntity();
						break;
					}
				});
		}
	}
}
