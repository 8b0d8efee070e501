/*
 * Lets XAML attach an observer to a ScrollViewer, or to an element that contains one, and reports
 * downward vertical scrolling to it. Setting the observer property hooks ScrollChanged only once
 * per element, using a private flag.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.DataView
{
	/// https://stackoverflow.com/questions/23066337/scrollviewer-horizontal-and-vertical-scroll-events/32765320
	public class ScrollingObserverHelper
	{
		/// <summary>
		/// Setting this property to an observer starts the subscription; replacing it later changes
		/// who is notified without subscribing again.
		/// </summary>
		public static readonly DependencyProperty VerticalScrollingObserverProperty =
			DependencyProperty.RegisterAttached("VerticalScrollingObserver", typeof(IVerticalScrollingObserver), typeof(ScrollingObserverHelper),
			new PropertyMetadata(null, OnVerticalScrollingObserverChanged));

		/// <summary>
		/// Marks an element whose ScrollViewer is already hooked, so that setting the observer
		/// again does not add a second handler.
		/// </summary>
		private static readonly DependencyProperty IsScrollSubscribedProperty =
			DependencyProperty.RegisterAttached("IsScrollSubscribed", typeof(bool), typeof(ScrollingObserverHelper),
			new PropertyMetadata(false));

		public static IVerticalScrollingObserver GetVerticalScrollingObserver(DependencyObject obj) =>
			(IVerticalScrollingObserver)obj.GetValue(VerticalScrollingObserverProperty);

		public static void SetVerticalScrollingObserver(DependencyObject obj, IVerticalScrollingObserver value) =>
			obj.SetValue(VerticalScrollingObserverProperty, value);

		private static void OnVerticalScrollingObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			DependencyObject source = d;
		    if (e.NewValue is IVerticalScrollingObserver && !(bool)source.GetValue(IsScrollSubscribedProperty))
            {
                // If no ScrollViewer is found, the flag stays false, so a later assignment of the
                // observer can try again.
                var scrollViewer = source as ScrollViewer ?? ((FrameworkElement)source).FindChild<ScrollViewer>();
                if (scrollViewer != null)
                {
                    source.SetValue(IsScrollSubscribedProperty, true);
                    scrollViewer.ScrollChanged += (s, e1) =>
                    {

                        // Only downward movement is reported; scrolling up or a change in extent
                        // alone gives a VerticalChange of zero or less and is ignored.
                        if (e1.VerticalChange > 0)
                        {
                            // The observer is read when each event fires, so setting it to null
                            // stops notifications while the handler stays attached. For example,
                            // an extent of 1000, an offset of 600 and a viewport of 400 are the
                            // values passed when the view shows its last 400 units.
                            GetVerticalScrollingObserver(source)
                                ?.OnVerticalScroll(scrollViewer.ExtentHeight, scrollViewer.VerticalOffset,
                                    scrollViewer.ViewportHeight);
                        }
                    };
                }
            }


		}
	}
}
