// Replaces Microsoft.Practices.Prism's (Prism 4) collection extension, which is not available here:
// AddRange, the one member the program calls.
using System.Collections.Generic;

namespace Microsoft.Practices.Prism
{
    public static class CollectionExtensions
    {
        /// <summary>
        /// Adds the items one by one, in order, and returns the collection.
        /// </summary>
        public static ICollection<T> AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);

            return collection;
        }
    }
}
