/*
 * One drawn cell of a preflop diagram: its number, the list of hand ids it holds (kept by
 * reference) and a three-state raise flag.
 */
using System.Collections.Generic;

namespace ZenreVex.DataView
{
	public class PreflopDiagramCellDrawnElement
	{
		public int CellNmb;
		public List<int> HandsIds;
		public bool? IsRaiseCell;

		public PreflopDiagramCellDrawnElement(List<int> handsIds, bool? isRaiseCell, int cellNmb)
		{
			HandsIds = handsIds;
			IsRaiseCell = isRaiseCell;
			CellNmb = cellNmb;
		}
	}
}
