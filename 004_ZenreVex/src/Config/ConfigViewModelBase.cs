using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// A settings page's view model over its Config object; GetModel() writes the page's values
    /// into that object and returns it, so a page saves with GetModel().Save().
    /// </summary>
    public abstract class ConfigViewModelBase<T> : ViewModelBase<T> where T : SingleFileObject<T>, new()
    {
        protected ConfigViewModelBase()
        {
        }

        protected ConfigViewModelBase(T model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;

            if (setModel)
                SetModel(model);
        }
    }
}
