namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// What a table cell previews while something is dragged over it.
    /// </summary>
    public enum PreviewMode
    {
        PostflopDiagram
    }
}
