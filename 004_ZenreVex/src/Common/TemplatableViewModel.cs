using System;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits a style that is either a value of its own or a saved template: Value is the view model
    /// of the value that applies. Applying a value or a template is undoable.
    /// </summary>
    public class TemplatableViewModel<T, TViewModel> : ViewModelBase<Templatable<T>>
        where T : class where TViewModel : ViewModelBase<T>
    {
        private readonly Func<T, TViewModel> createViewModel;
        private TViewModel value;

        public TemplatableViewModel(Templatable<T> model, Func<T, TViewModel> createViewModel, UndoRedoManager undoRedoManager, object parent = null)
        {
            this.createViewModel = createViewModel;
            UndoRedoManager = undoRedoManager;
            Parent = parent;
            Model = model;
            SetModel(model);
        }

        public event Action<TViewModel> ValueChanged = x => { };

        public UndoRedoManager UndoRedoManager { get; }

        /// <summary>
        /// Null when the style has a value of its own.
        /// </summary>
        public Template<T> Template { get; private set; }

        public TViewModel Value
        {
            get => value;
            private set
            {
                this.value = value;
                RaisePropertyChanged(nameof(Value));
                ValueChanged(value);
            }
        }

        public override void SetModel(Templatable<T> model)
        {
            Template = model.Template;
            Value = createViewModel(model.Value);
        }

        public override Templatable<T> GetModel(Templatable<T> model)
        {
            return Template != null ? new Templatable<T>(Template) : new Templatable<T>(Value?.GetModel());
        }

        /// <summary>
        /// Null when the style has neither a value nor a template.
        /// </summary>
        public Templatable<T> GetModelOrNull()
        {
            var model = GetModel();
            return model.IsValid() ? model : null;
        }

        /// <summary>
        /// Applies the template when one is given, else the value.
        /// </summary>
        public void SetValuesUndoable(T customValue, Template<T> template)
        {
            var previous = GetModel();
            UndoRedoManager?.Push<TemplatableViewModel<T, TViewModel>>(x => x.SetValuesUndoable(previous.CustomValue, previous.Template), this);
            SetModel(template != null ? new Templatable<T>(template) : new Templatable<T>(customValue));
        }
    }
}
