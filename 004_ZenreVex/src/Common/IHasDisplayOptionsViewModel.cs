using ZenreVex.PopupHudEditor;

namespace ZenreVex.Common
{
    /// <summary>
    /// An editor item with display conditions that the conditions panel edits.
    /// </summary>
    public interface IHasDisplayOptionsViewModel
    {
        DisplayOptionsViewModel DisplayOptions { get; }
    }

    /// <summary>
    /// An editor item whose display conditions can be hidden from the conditions panel.
    /// </summary>
    public interface IHasIsDisplayOptionsHidden
    {
        bool IsDisplayOptionsHidden { get; set; }
    }
}
