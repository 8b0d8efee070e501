using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common.SearchDialog
{
    public static class SearchHelper
    {
        /// <summary>
        /// The items whose text contains the searched text, case ignored, at most maxCount of them
        /// in their order.
        /// </summary>
        public static IEnumerable<T> SearchByContain<T>(string searchedText, IEnumerable<T> items, Func<T, string> getText, int maxCount)
        {
            return items
                .Where(x => getText(x)?.IndexOf(searchedText, StringComparison.OrdinalIgnoreCase) >= 0)
                .Take(maxCount);
        }
    }
}
