using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>
    /// Hands one under another, each a HandView, read a page at a time: the first page at once,
    /// the next ones as the list is scrolled near its end.
    /// </summary>
    public class HandListView : ScrollViewer
    {
        private const int PageSize = 50;

        private readonly StackPanel _hands = new StackPanel();

        private HandListView()
        {
            Content = _hands;
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
        }

        public HandListView(IEnumerable<HandViewProps> hands)
            : this()
        {
            var rest = hands.GetEnumerator();

            void addPage()
            {
                for (var i = 0; i < PageSize && rest.MoveNext(); i++)
                    _hands.Children.Add(new HandView(rest.Current));
            }

            ScrollChanged += (sender, e) =>
            {
                if (e.VerticalOffset + e.ViewportHeight >= e.ExtentHeight - e.ViewportHeight)
                    addPage();
            };
            addPage();
        }

        /// <summary>
        /// The hands of the ids, read from the database as the list needs them.
        /// </summary>
        public static HandListView Create(List<HandIdViewProps> hands)
        {
            var view = new HandListView();
            var props = hands.GroupBy(x => x.HandId).ToDictionary(x => x.Key, x => x.First());
            var lazyHands = new HandsLazyObservableCollection { PageSize = PageSize };
            lazyHands.CollectionChanged += (sender, e) =>
            {
                foreach (Hand hand in e.NewItems ?? new Hand[0])
                    view._hands.Children.Add(new HandView(props[hand.IdInDatabase].ForHand(hand)));
            };
            ScrollingObserverHelper.SetVerticalScrollingObserver(view, lazyHands);
            lazyHands.SetKeys(props.Keys);
            return view;
        }

        /// <summary>
        /// No taller than half the screen's working area.
        /// </summary>
        public HandListView RestrictHeight()
        {
            MaxHeight = SystemParameters.WorkArea.Height / 2;
            return this;
        }
    }
}
