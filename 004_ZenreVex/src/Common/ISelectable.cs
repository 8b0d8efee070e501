namespace ZenreVex.Common
{
    /// <summary>
    /// An item of an editor that the user can select (a tab, an action, a cell).
    /// </summary>
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }
}

namespace ZenreVex.Common
{
    /// <summary>
    /// A selectable item that tells its scope when it is selected or unselected.
    /// </summary>
    public interface ISelectable<T> : ISelectable
    {
        event System.Action<T> Selected;

        event System.Action<T> Unselected;
    }
}
