using System.Collections.Generic;

namespace ZenreVex.Common
{
    public static class ListExtensions
    {
        /// <summary>
        /// Removes the item when the list holds it; does nothing otherwise.
        /// </summary>
        public static void RemoveIfExists<T>(this List<T> list, T item)
        {
            list.Remove(item);
        }
    }
}
