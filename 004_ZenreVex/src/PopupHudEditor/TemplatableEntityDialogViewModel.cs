using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The dialog that picks a font, background or border, its own or a saved template.
    /// </summary>
    public class TemplatableEntityDialogViewModel<T, TViewModel> : ObservableObject where T : class
    {
    }
}
