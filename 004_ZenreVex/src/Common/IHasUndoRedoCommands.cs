using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>
    /// An editor whose window binds its undo and redo buttons here.
    /// </summary>
    public interface IHasUndoRedoCommands
    {
        ICommand UndoCommand { get; }

        ICommand RedoCommand { get; }
    }

    /// <summary>
    /// A view model that its window tells when it is about to close.
    /// </summary>
    public interface IParentWindowClosingObserver
    {
        void OnParentWindowClosing();
    }
}
