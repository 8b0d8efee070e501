using System.Collections.Generic;

namespace ZenreVex.Common
{
    public static class ListExtensions
    {
        /// <summary>
        /// Removes the item when the list holds it; does nothing otherwise.
        /// </summary>
        public static void RemoveIfExists<T>(this ICollection<T> list, T item)
        {
            list.Remove(item);
        }

        /// <summary>
        /// Adds the item unless the list already holds it.
        /// </summary>
        public static void AddIfNotContains<T>(this ICollection<T> list, T item)
        {
            if (!list.Contains(item))
                list.Add(item);
        }
    }
}
