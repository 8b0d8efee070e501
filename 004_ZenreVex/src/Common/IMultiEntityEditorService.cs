using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Opens the editor of an entity in a dialog.
    /// </summary>
    public interface IMultiEntityEditorService<T> where T : MultiEntity
    {
        /// <summary>
        /// The saved entity, or null when the user cancels.
        /// </summary>
        T ShowEditorDialog(T entity);
    }
}
