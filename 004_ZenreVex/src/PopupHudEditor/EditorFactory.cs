using System;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Makes the editor's view model of a stored content (of a cell or of a stat page item).
    /// </summary>
    public static class EditorFactory
    {
        /// <summary>
        /// Each content type maps to its own view model. A new content type needs a case here, or
        /// opening it in the editor throws.
        /// </summary>
        public static ViewModelBase GetViewModel<T>(T model, UndoRedoManager undoRedoManager, object parent) where T : ProtoObject
        {
            switch (model)
            {
                case TextCellContent text:
                    return new TextCellContentViewModel(text, undoRedoManager, parent, false);
                case StatCellContent<Filter> filter:
                    return new FilterCellContentViewModel(filter, undoRedoManager, parent);
                case StatCellContent<ExpressionStat> expressionStat:
                    return new ExpressionStatCellContentViewModel(expressionStat, undoRedoManager, parent);
                case BadgeCellContent badge:
                    return new BadgeCellContentViewModel(badge, false, parent);
                case PostflopDiagramCellContent diagram:
                    return new PostflopDiagramCellContentViewModel(diagram, parent, undoRedoManager, false);
                case SystemStatCellContent systemStat:
                    return new SystemStatCellContentViewModel(systemStat, parent);
                case StatsTable table:
                    return new StatsTableViewModel(table, undoRedoManager, false, parent);
                // A null model also lands here, and the message then ends with no type name.
                default:
                    throw new NotSupportedException("No editor for " + model?.GetType().Name);
            }
        }
    }
}
