using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ZenreVex.DataView;

namespace ZenreVex.Common.Infrastructure
{
    /// <summary>
    /// A list shown by its keys, whose items are loaded a page at a time: the first page when the
    /// keys are set, the next ones as the list is scrolled near its end.
    /// </summary>
    public abstract class LazyObservableCollection<TKey, TItem> : ObservableCollection<TItem>, IVerticalScrollingObserver
    {
        private List<TKey> _keys = new List<TKey>();
        private int _loadedKeysCount;

        public int PageSize { get; set; } = 50;

        public abstract TItem LoadItem(TKey key);

        public void SetKeys(IEnumerable<TKey> keys)
        {
            Clear();
            _keys = keys.ToList();
            _loadedKeysCount = 0;
            LoadNextPage();
        }

        /// <summary>
        /// Items that fail to load (null) are left out.
        /// </summary>
        public void LoadNextPage()
        {
            foreach (var key in _keys.Skip(_loadedKeysCount).Take(PageSize).ToList())
            {
                _loadedKeysCount++;
                var item = LoadItem(key);
                if (item != null)
                    Add(item);
            }
        }

        /// <summary>
        /// Within one screen of the end, the next page is loaded.
        /// </summary>
        public void OnVerticalScroll(double extentHeight, double verticalOffset, double viewportHeight)
        {
            if (verticalOffset + viewportHeight >= extentHeight - viewportHeight)
                LoadNextPage();
        }
    }
}
