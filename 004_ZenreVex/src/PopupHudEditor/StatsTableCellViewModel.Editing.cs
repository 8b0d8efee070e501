using System.Collections.Generic;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableCellViewModel
    {
        PreviewMode? previewMode;

        /// <summary>
        /// The manager and table are set before the model is read, since loading the content and
        /// the styles hands them on.
        /// </summary>
        public StatsTableCellViewModel(StatsTableViewModel parentTable, StatsTableCell model, UndoRedoManager undoRedoManager, bool isInReadMode)
        {
            UndoRedoManager = undoRedoManager;
            this.parentTable = parentTable;
            Parent = parentTable;
            IsInReadMode = isInReadMode;
            Model = model;
            SetModel(model);
        }

        /// <summary>
        /// A cell of a table shown for reading only, which edits pass over.
        /// </summary>
        public bool IsInReadMode { get; }

        /// <summary>
        /// Sub-columns that a content splits the cell into; a cell with any is not merged.
        /// </summary>
        public List<int> StatColumns { get; } = new List<int>();

        public PreviewMode? PreviewMode
        {
            get { return previewMode; }
            set
            {
                previewMode = value;
                RaisePropertyChanged(nameof(PreviewMode));
            }
        }

        /// <summary>
        /// The cell's state as a new model, apart from the one it was loaded from.
        /// </summary>
        public StatsTableCell ToModel()
        {
            return GetModel(Model.CloneByProto()).CloneByProto();
        }

        /// <summary>
        /// Empties the cell (an empty caption), as one undo step.
        /// </summary>
        public void ClearContent()
        {
            SetTextContent(null);
        }

        public void IncrementColumnSpan()
        {
            IncrementColumnSpan(1);
        }

        public void IncrementRowSpan()
        {
            IncrementRowSpan(1);
        }

        public void DecrementColumnSpan()
        {
            IncrementColumnSpan(-1);
        }

        public void DecrementRowSpan()
        {
            IncrementRowSpan(-1);
        }
    }
}
