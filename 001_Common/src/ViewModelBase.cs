namespace Common
{
    /// <summary>
    /// A view model over a model of type T: SetModel fills the view model from a model, GetModel
    /// writes the view model's values into one.
    /// </summary>
    public abstract class ViewModelBase<T> : ObservableObject
    {
        protected ViewModelBase()
        {
        }

        protected ViewModelBase(T model)
        {
            Model = model;
            SetModel(model);
        }

        public T Model { get; protected set; }

        public object Parent { get; set; }

        public abstract void SetModel(T model);

        public abstract T GetModel(T model);

        public T GetModel()
        {
            return GetModel(Model);
        }
    }
}
