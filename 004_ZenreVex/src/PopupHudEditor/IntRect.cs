namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A block of table cells: its first column and row and its size in cells.
    /// </summary>
    public struct IntRect
    {
        public IntRect(int column, int row, int width, int height)
        {
            Column = column;
            Row = row;
            Width = width;
            Height = height;
        }

        public int Column { get; }

        public int Row { get; }

        public int Width { get; }

        public int Height { get; }
    }
}
