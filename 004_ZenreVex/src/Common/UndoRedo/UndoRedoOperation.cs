using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// What brings a target back to its previous state; it usually calls the same undoable method
    /// with the old value, which pushes the opposite operation in turn.
    /// </summary>
    public class UndoRedoOperation<T>
    {
        private readonly Action<T> action;

        public UndoRedoOperation(Action<T> action)
        {
            this.action = action;
        }

        public void Execute(T target)
        {
            action(target);
        }
    }
}
