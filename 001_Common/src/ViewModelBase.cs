namespace Common
{
    /// <summary>
    /// A view model whose model type the caller does not know, e.g. the content of a cell.
    /// </summary>
    public abstract class ViewModelBase : ObservableObject
    {
        public object Parent { get; set; }

        /// <summary>
        /// The model with the view model's values written into it.
        /// </summary>
        public abstract object GetModelBase();
    }

    /// <summary>
    /// A view model over a model of type T: SetModel fills the view model from a model, GetModel
    /// writes the view model's values into one.
    /// </summary>
    public abstract class ViewModelBase<T> : ViewModelBase
    {
        protected ViewModelBase()
        {
        }

        /// <summary>
        /// With a null model the view model stays empty until SetModel.
        /// </summary>
        protected ViewModelBase(T model)
        {
            Model = model;
            if (model != null)
                SetModel(model);
        }

        public T Model { get; set; }

        public abstract void SetModel(T model);

        public abstract T GetModel(T model);

        public T GetModel()
        {
            return GetModel(Model);
        }

        public override object GetModelBase()
        {
            return GetModel();
        }
    }
}
