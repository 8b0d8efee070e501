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

        /// <summary>
        /// Inserts into a bound collection, whose views refresh by its change notice.
        /// </summary>
        public static void InsertAndRefresh<T>(this System.Collections.ObjectModel.ObservableCollection<T> list, int index, T item)
        {
            list.Insert(index, item);
        }

        /// <summary>
        /// The first item that matches, or a new one made from the argument and added to the list.
        /// </summary>
        public static T GetOrCreate<T, TArg>(this List<T> list, System.Func<T, bool> predicate, TArg ctorArg)
        {
            foreach (var item in list)
            {
                if (predicate(item))
                    return item;
            }

            var created = (T)System.Activator.CreateInstance(typeof(T), ctorArg);
            list.Add(created);
            return created;
        }
    }
}
