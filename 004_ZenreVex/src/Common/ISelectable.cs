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
