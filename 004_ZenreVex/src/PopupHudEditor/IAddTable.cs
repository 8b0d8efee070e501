/*
 * Adds a table sized by the given counts of columns and rows.
 */
namespace ZenreVex.PopupHudEditor;

public interface IAddTable
{
    void AddTable(int columns, int rows);
}
