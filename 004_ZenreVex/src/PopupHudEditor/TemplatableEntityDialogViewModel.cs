using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The dialog that picks a font, background or border, its own or a saved template, and hands
    /// the choice to the editor.
    /// </summary>
    public class TemplatableEntityDialogViewModel<T, TViewModel> : ObservableObject where T : class
    {
        readonly ITemplatedEntityDialogObserver<T> observer;

        public TemplatableEntityDialogViewModel(ITemplatedEntityDialogObserver<T> observer)
        {
            this.observer = observer;
        }

        public void ApplyCustomEntity(T customValue)
        {
            observer.OnApplyCustomEntityExecute(customValue);
        }

        public void ApplyTemplate(Template<T> template)
        {
            observer.OnApplyTemplateExecute(template);
        }
    }
}
