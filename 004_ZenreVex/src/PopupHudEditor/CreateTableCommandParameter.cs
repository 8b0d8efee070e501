namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Where a new stats table goes on a stat page and its size in cells.
    /// </summary>
    public class CreateTableCommandParameter
    {
        public CreateTableCommandParameter(int column, int row, int columnsCount, int rowsCount)
        {
            Column = column;
            Row = row;
            ColumnsCount = columnsCount;
            RowsCount = rowsCount;
        }

        public int Column { get; }

        public int Row { get; }

        public int ColumnsCount { get; }

        public int RowsCount { get; }
    }
}
