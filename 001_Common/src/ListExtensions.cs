using System.Collections.Generic;
using System.Linq;

namespace Common
{
    public static class ListExtensions
    {
        /// <summary>
        /// Every unordered pair of the list's items, in list order.
        /// </summary>
        public static IEnumerable<T[]> GetCombo2<T>(this List<T> list)
        {
            for (int i = 0; i < list.Count; i++)
                for (int j = i + 1; j < list.Count; j++)
                    yield return new[] { list[i], list[j] };
        }

        /// <summary>
        /// Every unordered triple of the list's items, in list order.
        /// </summary>
        public static IEnumerable<T[]> GetCombo3<T>(this List<T> list)
        {
            for (int i = 0; i < list.Count; i++)
                for (int j = i + 1; j < list.Count; j++)
                    for (int k = j + 1; k < list.Count; k++)
                        yield return new[] { list[i], list[j], list[k] };
        }

        public static bool IsDistinct<T>(this List<T> list)
        {
            return list.Distinct().Count() == list.Count;
        }

        /// <summary>
        /// For a list without repeats: true when its values are consecutive numbers, in any order.
        /// </summary>
        public static bool IsInARowForDistinct(this List<int> list)
        {
            return list.Max() - list.Min() == list.Count - 1;
        }

        public static void GetMinMax(List<int> list, ref int min, ref int max)
        {
            min = list.Min();
            max = list.Max();
        }
    }
}
