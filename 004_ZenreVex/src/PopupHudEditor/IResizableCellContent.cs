/*
 * Content of a stats table cell that exposes rectangles for resizing and highlighting, plus a link
 * to its parent cell. That link can be set through the property or through SetParentCell.
 */
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor;

/// <summary>
/// Статистика внутри ячейки таблицы статистик
/// </summary>
public interface IResizableCellContent
{
    RectViewModel ResizingContainerBounds { get; set; }
    StatsTableCellViewModel ParentCell { get; set; }
    RectViewModel HighlightingRectBounds { get; set; }
    void SetParentCell(StatsTableCellViewModel vell);
}
