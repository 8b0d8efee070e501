namespace ZenreVex.Model
{
    // A cell's alignment is kept as WPF's number for it: the Model also loads where WPF does not
    // (a Model member typed with a WPF enum fails to load there), and the views convert implicitly.

    internal static class CellAlignment
    {
        /// <summary>
        /// WPF's Center, which a cell takes when it sets none.
        /// </summary>
        public const int Center = 1;
    }

    public readonly struct VerticalCellAlignment
    {
        public readonly int Value;

        public VerticalCellAlignment(int value)
        {
            Value = value;
        }

        public static implicit operator System.Windows.VerticalAlignment(VerticalCellAlignment alignment)
            => (System.Windows.VerticalAlignment)alignment.Value;

        public static implicit operator VerticalCellAlignment(System.Windows.VerticalAlignment alignment)
            => new VerticalCellAlignment((int)alignment);
    }

    public readonly struct HorizontalCellAlignment
    {
        public readonly int Value;

        public HorizontalCellAlignment(int value)
        {
            Value = value;
        }

        public static implicit operator System.Windows.HorizontalAlignment(HorizontalCellAlignment alignment)
            => (System.Windows.HorizontalAlignment)alignment.Value;

        public static implicit operator HorizontalCellAlignment(System.Windows.HorizontalAlignment alignment)
            => new HorizontalCellAlignment((int)alignment);
    }
}
