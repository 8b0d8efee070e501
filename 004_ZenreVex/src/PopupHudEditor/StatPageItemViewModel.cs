using System.Windows;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// An item of a stat page in the editor (a table, a diagram): its content's view model, where
    /// it lies, and its display conditions.
    /// </summary>
    public class StatPageItemViewModel : ViewModelBase<StatPageItem>, ZenreVex.Common.ISelectable
    {
        ViewModelBase content;
        Rect bounds;
        bool isSelected;

        /// <summary>
        /// UndoRedoManager must be set before SetModel, because SetModel passes it on to the
        /// content's view model.
        /// </summary>
        public StatPageItemViewModel(StatPageItem model, UndoRedoManager undoRedoManager, object parent)
        {
            UndoRedoManager = undoRedoManager;
            Parent = parent;
            Model = model;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public ViewModelBase Content
        {
            get { return content; }
            set
            {
                content = value;
                RaisePropertyChanged(nameof(Content));
            }
        }

        public Rect Bounds
        {
            get { return bounds; }
            set
            {
                bounds = value;
                RaisePropertyChanged(nameof(Bounds));
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// This item becomes the parent of the content's view model. Each call replaces that view
        /// model with a new one.
        /// </summary>
        public override void SetModel(StatPageItem model)
        {
            Bounds = model.Bounds;
            Content = EditorFactory.GetViewModel(model.Content, UndoRedoManager, this);
        }

        /// <summary>
        /// Writes into the given model and returns it. The cast throws if the content's view model
        /// gives back anything but a ProtoObject.
        /// </summary>
        public override StatPageItem GetModel(StatPageItem model)
        {
            model.Bounds = Bounds;
            model.Content = (ZenreVex.Common.ProtoObject)Content.GetModelBase();
            return model;
        }
    }

    public static class StatPageItemViewModelFactory
    {
        public static StatPageItemViewModel GetViewModel(StatPageItem model, UndoRedoManager undoRedoManager, object parent)
        {
            return new StatPageItemViewModel(model, undoRedoManager, parent);
        }
    }
}
