using Common;

namespace ZenreVex.Common
{
    public static class ViewModelTreeHelper
    {
        /// <summary>
        /// The nearest view model of type T above the item; null when there is none.
        /// </summary>
        public static T FindParent<T>(object item) where T : class
        {
            return (item as ViewModelBase)?.FindParent<T>();
        }
    }
}
