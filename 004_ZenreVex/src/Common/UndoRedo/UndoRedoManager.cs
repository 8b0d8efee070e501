using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// Two stacks of undoable steps. A step is a group of operations: every push inside an open
    /// UndoTransaction joins one step. Pushes made while a step is undone form the step that Redo
    /// runs, and pushes made while redoing go back to the undo stack, so the undoable methods need
    /// no redo code of their own.
    /// </summary>
    public class UndoRedoManager
    {
        private enum Modes { Normal, Undoing, Redoing }

        private class Step
        {
            public string Name;
            public readonly List<Action> Operations = new List<Action>();
        }

        private readonly Stack<Step> undoSteps = new Stack<Step>();
        private readonly Stack<Step> redoSteps = new Stack<Step>();
        private Step openStep;
        private int transactionDepth;
        private Modes mode = Modes.Normal;

        public bool HasUndoOperations => undoSteps.Count > 0;

        public bool HasRedoOperations => redoSteps.Count > 0;

        public void Push<T>(UndoRedoOperation<T> operation, T target, string name = "")
        {
            Add(() => operation.Execute(target), name);
        }

        public void Push<T>(Action<T> undo, T target, string name = "")
        {
            Add(() => undo(target), name);
        }

        public void Undo()
        {
            if (HasUndoOperations)
                Run(undoSteps.Pop(), Modes.Undoing);
        }

        public void Redo()
        {
            if (HasRedoOperations)
                Run(redoSteps.Pop(), Modes.Redoing);
        }

        internal void BeginTransaction(string name)
        {
            if (transactionDepth++ == 0)
                openStep = new Step { Name = name };
        }

        internal void EndTransaction()
        {
            if (--transactionDepth != 0)
                return;
            var step = openStep;
            openStep = null;
            if (step.Operations.Count > 0)
                Store(step);
        }

        private void Add(Action operation, string name)
        {
            if (openStep != null)
            {
                openStep.Operations.Add(operation);
                return;
            }
            var step = new Step { Name = name };
            step.Operations.Add(operation);
            Store(step);
        }

        private void Store(Step step)
        {
            if (mode == Modes.Undoing)
            {
                redoSteps.Push(step);
                return;
            }
            undoSteps.Push(step);
            // A new edit makes the undone steps unreachable.
            if (mode == Modes.Normal)
                redoSteps.Clear();
        }

        /// <summary>
        /// Runs the operations in reverse order of their pushes, as one transaction.
        /// </summary>
        private void Run(Step step, Modes runMode)
        {
            var previousMode = mode;
            mode = runMode;
            BeginTransaction(step.Name);
            try
            {
                for (int i = step.Operations.Count - 1; i >= 0; i--)
                    step.Operations[i]();
            }
            finally
            {
                EndTransaction();
                mode = previousMode;
            }
        }
    }

    /// <summary>
    /// Groups every push made until Dispose into one undo step; transactions nest.
    /// </summary>
    public class UndoTransaction : IDisposable
    {
        private UndoRedoManager manager;

        public UndoTransaction(UndoRedoManager manager, string name = null)
        {
            this.manager = manager;
            manager?.BeginTransaction(name);
        }

        public void Dispose()
        {
            manager?.EndTransaction();
            manager = null;
        }
    }

    /// <summary>
    /// A part of an editor with its own undo history (a tab, a stat page).
    /// </summary>
    public interface IUndoRedoScope
    {
        UndoRedoManager UndoRedoManager { get; }
    }
}
