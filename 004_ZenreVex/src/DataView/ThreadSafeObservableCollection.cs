using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;
namespace ZenreVex.DataView
{
	/// <summary>
	/// Represents a dynamic data collection that provides notifications when items get added, removed, or when the whole list is refreshed.
	/// </summary>
	public class ThreadSafeObservableCollection<T> : ObservableCollection<T>
	{
		/// <summary>
		/// Occurs when the collection is changed.
		/// </summary>
		public override event NotifyCollectionChangedEventHandler CollectionChanged;

		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			var eventHandler = CollectionChanged;

			if (eventHandler == null)
                return;
			var delegates = eventHandler.GetInvocationList();

			// Walk through invocation list
			foreach (NotifyCollectionChangedEventHandler handler in delegates)
            {
                // Handlers whose target is not a DispatcherObject, including static handlers, run
                // synchronously on the raising thread.
                var dispatcherObject = handler.Target as DispatcherObject;

				// If the subscriber is a DispatcherObject and different thread
				if (dispatcherObject == null || dispatcherObject.Dispatcher == null || dispatcherObject.Dispatcher.CheckAccess())
                {
					// Execute handler as is
					handler(this, e);
                }
                else
                {
					// Handlers on another dispatcher run later and get Reset instead of the
					// original args. The subscriber re-reads the whole list rather than applying
					// item positions from an earlier state.
					dispatcherObject.Dispatcher.BeginInvoke(
						DispatcherPriority.Normal,
						new Action(() => handler(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset)))
					);
				}
			}
		}
	}
}
