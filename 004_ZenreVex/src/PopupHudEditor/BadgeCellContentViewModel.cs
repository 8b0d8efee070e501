using Common;
using ZenreVex.Model;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A badge in a table cell of the editor.
    /// </summary>
    public class BadgeCellContentViewModel : ViewModelBase<BadgeCellContent>, IMultiEntityContainer<Badge>
    {
        public BadgeCellContentViewModel(BadgeCellContent model, bool isNew, object parent)
        {
            IsNew = isNew;
            Parent = parent;
            Model = model;
            SetModel(model);
        }

        /// <summary>
        /// Dropped in by the user rather than loaded.
        /// </summary>
        public bool IsNew { get; }

        public int EntityId { get; set; }

        public override void SetModel(BadgeCellContent model)
        {
            EntityId = model.EntityId;
        }

        public override BadgeCellContent GetModel(BadgeCellContent model)
        {
            model.EntityId = EntityId;
            return model;
        }
    }
}
