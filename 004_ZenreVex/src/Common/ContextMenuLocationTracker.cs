/*
 * Captures where the mouse was, relative to a ContextMenu's PlacementTarget, at the moment the
 * menu opens. Setting Enable to true on a ContextMenu subscribes to its Opened event, and setting
 * it to false unsubscribes. Each opening writes the point into OpenLocationPoint on the same menu,
 * where bindings or code can read it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	///     Gets location of the ContextMenu (if the DependencyProperty is set to true)
	/// </summary>
	public class ContextMenuLocationTracker
	{
		public static readonly DependencyProperty EnableProperty =
			DependencyProperty.RegisterAttached("Enable",
				typeof(bool),
				typeof(ContextMenuLocationTracker),
				new PropertyMetadata(false, OnEnablePropertyChanged));

		/// <summary>
		/// Holds (0,0) until the menu has opened at least once with tracking enabled.
		/// </summary>
		public static readonly DependencyProperty OpenLocationPointProperty =
			DependencyProperty.RegisterAttached("OpenLocationPoint",
				typeof(Point),
				typeof(ContextMenuLocationTracker),
				new PropertyMetadata(new Point()));

		public static bool GetEnable(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnableProperty);
		}

		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableProperty, value);
		}

		public static Point GetOpenLocationPoint(DependencyObject obj)
		{
			return (Point)obj.GetValue(OpenLocationPointProperty);
		}

		public static void SetOpenLocationPoint(DependencyObject obj, Point value)
		{
			obj.SetValue(OpenLocationPointProperty, value);
		}

		private static void OnEnablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var el = d as ContextMenu;
			if (el == null) return;
			// Non-bool values are ignored, and the same static handler is added or removed.
			if (e.NewValue is bool == false)
				return;

			if ((bool)e.NewValue)
				el.Opened += OnContextMenuOpened;
			else
				el.Opened -= OnContextMenuOpened;
		}

		private static void OnContextMenuOpened(object sender, RoutedEventArgs e)
		{
			// Opened is a routed event, so this skips events raised by elements inside the menu.
			if (e.OriginalSource == sender)
			{
				var menu = e.OriginalSource as ContextMenu;
				if (menu != null)
				{
					var point = Mouse.GetPosition(menu.PlacementTarget);
					// For a ScrollViewer target, the point is passed to Shift with the viewer's
					// horizontal content offset and vertical offset.
					if (menu.PlacementTarget is ScrollViewer)
					{
						var sv = (ScrollViewer)menu.PlacementTarget;
						point = point.Shift(sv.ContentHorizontalOffset, sv.VerticalOffset);
					}

					SetOpenLocationPoint(menu, point);
				}

			}

		}
	}
}
