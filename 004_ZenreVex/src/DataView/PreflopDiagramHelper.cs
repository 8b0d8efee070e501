namespace ZenreVex.DataView
{
	/// <summary>
	/// Cells of the 13x13 preflop diagram, laid out as PocketCardsHoldem.GetPreflopCellNmb: row and
	/// column 0 are the ace, pairs sit on the diagonal, suited hands above it and offsuit hands below.
	/// </summary>
	public static class PreflopDiagramHelper
	{
		private const string RanksFromAce = "AKQJT98765432";

		/// <summary>
		/// "AJs" gives 3, "AJo" 39, "QQ" 28.
		/// </summary>
		public static int GetCellNmbFromAJs(string abbreviationAJs)
		{
			int first = RanksFromAce.IndexOf(abbreviationAJs[0]);
			int second = RanksFromAce.IndexOf(abbreviationAJs[1]);
			int high = first < second ? first : second;
			int low = first < second ? second : first;
			return abbreviationAJs.Length == 3 && abbreviationAJs[2] == 'o' ? 13 * low + high : 13 * high + low;
		}

		public static string ToPreflopCellAbbr(int cellNmb)
		{
			int row = cellNmb / 13;
			int column = cellNmb % 13;
			if (row == column)
				return new string(RanksFromAce[row], 2);
			if (row < column)
				return $"{RanksFromAce[row]}{RanksFromAce[column]}s";
			return $"{RanksFromAce[column]}{RanksFromAce[row]}o";
		}
	}
}
