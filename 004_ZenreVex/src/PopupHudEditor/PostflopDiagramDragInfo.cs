using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A postflop diagram dragged over a table: the cell under the pointer and the block of
    /// cells the diagram takes.
    /// </summary>
    public class PostflopDiagramDragInfo
    {
        public int DropColumn { get; set; }

        public int DropRow { get; set; }

        public int Columns { get; set; }

        public int Rows { get; set; }

        public PostflopDiagramCellContent Diagram { get; set; }
    }
}
