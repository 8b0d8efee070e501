using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A stat (a filter or an expression stat) in a table cell of the editor, kept by its id.
    /// </summary>
    public abstract class StatCellContentViewModel<T> : ViewModelBase<StatCellContent<T>>, IMultiEntityContainer<T> where T : MultiEntity
    {
        protected StatCellContentViewModel(StatCellContent<T> model, UndoRedoManager undoRedoManager, object parent)
        {
            Parent = parent;
            Model = model;
            SetModel(model);
        }

        public int EntityId { get; set; }

        public override void SetModel(StatCellContent<T> model)
        {
            EntityId = model.EntityId;
        }

        public override StatCellContent<T> GetModel(StatCellContent<T> model)
        {
            model.EntityId = EntityId;
            return model;
        }

        public override string ToString()
        {
            return typeof(T).Name + " " + EntityId;
        }
    }

    public class FilterCellContentViewModel : StatCellContentViewModel<Filter>
    {
        public FilterCellContentViewModel(StatCellContent<Filter> model, UndoRedoManager undoRedoManager, object parent)
            : base(model, undoRedoManager, parent)
        {
        }
    }

    public class ExpressionStatCellContentViewModel : StatCellContentViewModel<ExpressionStat>
    {
        public ExpressionStatCellContentViewModel(StatCellContent<ExpressionStat> model, UndoRedoManager undoRedoManager, object parent)
            : base(model, undoRedoManager, parent)
        {
        }
    }

    /// <summary>
    /// A figure of the program's own (SystemStats) in a table cell of the editor, which keeps it
    /// as stored: nothing in the editor changes it.
    /// </summary>
    public class SystemStatCellContentViewModel : ViewModelBase<SystemStatCellContent>
    {
        public SystemStatCellContentViewModel(SystemStatCellContent model, object parent) : base(model)
        {
            Parent = parent;
        }

        public override void SetModel(SystemStatCellContent model)
        {
        }

        public override SystemStatCellContent GetModel(SystemStatCellContent model)
        {
            return model;
        }
    }

    /// <summary>
    /// A postflop diagram filling a block of merged cells of the editor.
    /// </summary>
    public class PostflopDiagramCellContentViewModel : ViewModelBase<PostflopDiagramCellContent>, IResizableCellContent
    {
        public PostflopDiagramCellContentViewModel(PostflopDiagramCellContent model, object parent, UndoRedoManager undoRedoManager, bool isNew)
        {
            Parent = parent;
            SetParentCell(parent as StatsTableCellViewModel);
            Model = model;
            SetModel(model);
        }

        /// <summary>
        /// How far the diagram may be resized over the table, set by the view as it resizes.
        /// </summary>
        public RectViewModel ResizingContainerBounds { get; set; }

        public StatsTableCellViewModel ParentCell { get; set; }

        /// <summary>
        /// The cells the resized diagram would cover.
        /// </summary>
        public RectViewModel HighlightingRectBounds { get; set; }

        public void SetParentCell(StatsTableCellViewModel cell)
        {
            ParentCell = cell;
        }

        public override void SetModel(PostflopDiagramCellContent model)
        {
        }

        public override PostflopDiagramCellContent GetModel(PostflopDiagramCellContent model)
        {
            return model;
        }
    }
}
