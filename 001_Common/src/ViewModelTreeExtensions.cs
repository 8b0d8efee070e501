namespace Common
{
    /// <summary>
    /// Walks up the Parent chain of view models.
    /// </summary>
    public static class ViewModelTreeExtensions
    {
        /// <summary>
        /// The nearest ancestor of type T, or null.
        /// </summary>
        public static T FindParent<T>(this ViewModelBase viewModel) where T : class
        {
            for (var parent = viewModel.Parent; parent != null; parent = (parent as ViewModelBase)?.Parent)
            {
                if (parent is T found)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// The farthest ancestor of type T, or null.
        /// </summary>
        public static T FindRootParent<T>(this ViewModelBase viewModel) where T : class
        {
            T root = null;
            for (var parent = viewModel.Parent; parent != null; parent = (parent as ViewModelBase)?.Parent)
            {
                if (parent is T found)
                    root = found;
            }
            return root;
        }
    }
}
