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
            Parent = parent;
            Model = model;
            SetModel(model);
        }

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
