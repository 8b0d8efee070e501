using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Marks a member that undo and redo need not restore (e.g. a size the view reports), so a
    /// comparison of states before and after undo passes it over.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class UndoRedoTestIgnoreAttribute : Attribute
    {
    }
}
