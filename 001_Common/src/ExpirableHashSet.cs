using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// A set that keeps only the last capacity items added: adding one more drops the oldest.
    /// </summary>
    public class ExpirableHashSet<T>
    {
        private readonly int _capacity;
        private readonly HashSet<T> _items = new HashSet<T>();
        private readonly Queue<T> _order = new Queue<T>();

        public ExpirableHashSet(int capacity)
        {
            _capacity = capacity;
        }

        public bool Contains(T item)
        {
            return _items.Contains(item);
        }

        public void AddExpirable(T item)
        {
            if (!_items.Add(item))
                return;

            _order.Enqueue(item);
            if (_order.Count > _capacity)
                _items.Remove(_order.Dequeue());
        }
    }
}
