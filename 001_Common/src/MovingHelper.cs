/*
 * Lets WPF elements and windows be dragged with the mouse, configured entirely through attached
 * properties on the element being moved. Setting Enabled to true defers wiring until the element's
 * Loaded event, when the button flags and the preview option decide which mouse events feed the
 * press, move and release handlers. A press starts a move, and each move shifts the element by the
 * cursor's screen delta, scaled down by the parent's zoom, through its margin, its Canvas offsets
 * or its window position. Release ends the move and may raise the direct Moved event. The drag
 * state lives in static fields shared by every element using the helper, so only one drag is
 * tracked at a time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Common {
	
	/// <summary>
	/// вспомогательный класс,  к-рый позволяет передвигать визуальные элементы внутри контейнера WPF
	/// с помощью прикрепленых свойство (attached properties) и прикрепленных событий (attached events) WPF 
	/// </summary>
	public static class MovingHelper {				

		/// <summary>
		/// Carries the offset of a move: the single step when events are published continuously,
		/// otherwise the total accumulated between press and release.
		/// </summary>
		public class MovedEventArgs : RoutedEventArgs {
			public Point Delta;
		}
		public delegate void MovedEventHandler(object sender, MovedEventArgs args);
		public enum ContainerTypes { Grid, Canvas, Desktop, Control }

		/// <summary>
		/// Direct routing means only handlers attached to the moved element itself receive Moved;
		/// it does not bubble to the container.
		/// </summary>
		public static readonly RoutedEvent MovedEvent = 
			EventManager.RegisterRoutedEvent("Moved", RoutingStrategy.Direct, typeof(MovedEventHandler), typeof(MovingHelper));
		/// <summary>
		/// Only a change to true has an effect: the callback then subscribes to Loaded, so Enabled
		/// must be set before the element is loaded and the other flags must be in place by then.
		/// </summary>
		public static readonly DependencyProperty EnabledProperty = 
			DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(MovingHelper), 
						new UIPropertyMetadata(false, onEnableStateChanged));							
		
		public static readonly DependencyProperty MoveByLeftMouseProperty = DependencyProperty.RegisterAttached(
					"MoveByLeftMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));														

		public static readonly DependencyProperty MoveByRightMouseProperty = DependencyProperty.RegisterAttached(
					"MoveByRightMouse", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

		public static readonly DependencyProperty ContainerTypeProperty = 
			DependencyProperty.RegisterAttached("ContainerType", typeof(ContainerTypes), 
						typeof(MovingHelper), new UIPropertyMetadata(ContainerTypes.Grid));
						

		public static readonly DependencyProperty AllowCaptureMouseProperty = DependencyProperty.RegisterAttached(
					"AllowCaptureMouse", typeof(bool), typeof(MovingHelper), new UIPropertyMetadata(true));

		public static readonly DependencyProperty MarginRestrictionProperty = DependencyProperty.RegisterAttached(
					"MarginRestriction", typeof(MarginRestrictionTypes), typeof(MovingHelper), new PropertyMetadata(MarginRestrictionTypes.None));

		public static readonly DependencyProperty SubsribeOnPreviewEventsProperty = DependencyProperty.RegisterAttached(
					"SubsribeOnPreviewEvents", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

		public static readonly DependencyProperty PublishBoolEventContinuoslyProperty = DependencyProperty.RegisterAttached(
					"PublishBoolEventContinuosly", typeof(bool), typeof(MovingHelper), new PropertyMetadata(false));

		/// <summary>
		/// Checked on every button press; null allows every press, otherwise the delegate must
		/// return true for the drag to start.
		/// </summary>
		public static readonly DependencyProperty ConditionProperty = DependencyProperty.RegisterAttached(
			"Condition", typeof(Func<bool>), typeof(MovingHelper), new PropertyMetadata(null));

		/// <summary>
		/// задание обработчика для события MovedEvent
		/// </summary>				
		public static void AddMovedHandler(DependencyObject d, MovedEventHandler handler) {
			// Targets that are not a UIElement are skipped silently, so adding or removing a
			// handler on them has no effect.
			UIElement uiElement = d as UIElement;
			if (uiElement == null) return;
			uiElement.AddHandler(MovedEvent, handler);
		}

		/// <summary>
		/// удаление обработчика для события MovedEvent
		/// </summary>				
		public static void RemoveMovedHandler(DependencyObject d, MovedEventHandler handler) {
			UIElement uiElement = d as UIElement;
			if (uiElement == null) return;
			uiElement.RemoveHandler(MovedEvent, handler);
		}

		#region --------------------- attached properties (ы-ы) ---------------------
		
		public static bool GetEnabled(DependencyObject obj) {
			return (bool)obj.GetValue(EnabledProperty);
		}
		public static void SetEnabled(DependencyObject obj, bool value) {
			obj.SetValue(EnabledProperty, value);
		}

		public static bool GetMoveByLeftMouse(DependencyObject obj) {
			return (bool)obj.GetValue(MoveByLeftMouseProperty);
		}
		public static void SetMoveByLeftMouse(DependencyObject obj, bool value) {
			obj.SetValue(MoveByLeftMouseProperty, value);
		}

		public static bool GetMoveByRightMouse(DependencyObject obj) {
			return (bool)obj.GetValue(MoveByRightMouseProperty);
		}
		public static void SetMoveByRightMouse(DependencyObject obj, bool value) {
			obj.SetValue(MoveByRightMouseProperty, value);
		}

		public static ContainerTypes GetContainerType(DependencyObject obj) {
			return (ContainerTypes)obj.GetValue(ContainerTypeProperty);
		}
		public static void SetContainerType(DependencyObject obj, ContainerTypes value) {
			obj.SetValue(ContainerTypeProperty, value);
		}

		public static bool GetAllowCaptureMouse(DependencyObject obj) {
			return (bool)obj.GetValue(AllowCaptureMouseProperty);
		}
		public static void SetAllowCaptureMouse(DependencyObject obj, bool value) {
			obj.SetValue(AllowCaptureMouseProperty, value);
		}

		public static MarginRestrictionTypes GetMarginRestriction(DependencyObject obj) {
			return (MarginRestrictionTypes)obj.GetValue(MarginRestrictionProperty);
		}
		public static void SetMarginRestriction(DependencyObject obj, MarginRestrictionTypes value) {
			obj.SetValue(MarginRestrictionProperty, value);
		}

		public static bool GetSubsribeOnPreviewEvents(DependencyObject obj) {
			return (bool)obj.GetValue(SubsribeOnPreviewEventsProperty);
		}
		public static void SetSubsribeOnPreviewEvents(DependencyObject obj, bool value) {
			obj.SetValue(SubsribeOnPreviewEventsProperty, value);
		}

		public static bool GetPublishBoolEventContinuosly(DependencyObject obj) {
			return (bool)obj.GetValue(PublishBoolEventContinuoslyProperty);
		}
		public static void SetPublishBoolEventContinuosly(DependencyObject obj, bool value) {
			obj.SetValue(PublishBoolEventContinuoslyProperty, value);
		}

		public static Func<bool> GetCondition(DependencyObject obj) {
			return (Func<bool>)obj.GetValue(ConditionProperty);
		}
		public static void SetCondition(DependencyObject obj, Func<bool> value) {
			obj.SetValue(ConditionProperty, value);
		}

		#endregion

		/// <summary>
		/// обработчик регистрации нужных событий и обработчиков
		/// </summary>
		static void onEnableStateChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			
			FrameworkElement item; 
			
			// Direct cast, so Enabled may only be set on a FrameworkElement.
			item = (FrameworkElement)d;
						
			if (!(bool)e.NewValue) return;												// oldValue false него не меняется, ничего не делаем,				
			item.Loaded += new RoutedEventHandler(subscribeEvents);		// иначе подписываемся на события, указанные в ф-ии subscribeEvents (когда объект будет полностью загружен)
		}
		
		/// <summary>
		/// The flags are read once, when Loaded fires; changing MoveByLeftMouse or MoveByRightMouse
		/// later does not change the subscriptions, though MouseMove still checks them against the
		/// pressed buttons.
		/// </summary>
		static void subscribeEvents(object s, RoutedEventArgs e1) {
			FrameworkElement item = s as FrameworkElement;

			// With preview events, right-button wiring takes precedence over left; without them,
			// only the right-button bubbling events are wired in this block.
			if (GetSubsribeOnPreviewEvents(item)) {
				if (GetMoveByRightMouse(item)) {
					item.PreviewMouseRightButtonDown += MouseButtonDown;
					item.PreviewMouseRightButtonUp += MouseButtonUp;
					item.PreviewMouseMove += MouseMove;
				} else if (GetMoveByLeftMouse(item)) {
					item.PreviewMouseLeftButtonDown += MouseButtonDown;
					item.PreviewMouseLeftButtonUp += MouseButtonUp;
					item.PreviewMouseMove += MouseMove;
				}
			} else {
				if (GetMoveByRightMouse(item)) {
					item.MouseRightButtonDown += MouseButtonDown;
					item.MouseRightButtonUp += MouseButtonUp;
					item.MouseMove += MouseMove;
				}
			}
			// Left-button bubbling events are wired whenever the left flag is set, whatever the
			// preview option; MouseMove is skipped when right is also set because the right-button
			// branch already subscribed a move handler.
			if (GetMoveByLeftMouse(item)) {
				item.MouseLeftButtonDown += MouseButtonDown;
				item.MouseLeftButtonUp += MouseButtonUp;
				if (!GetMoveByRightMouse(item))	item.MouseMove += MouseMove;
			}
		}
		
		static void MouseButtonDown(object sender, MouseButtonEventArgs args) {
			UIElement item;
			// The press is ignored unless Enabled is still true and the Condition allows it, so
			// clearing Enabled after load disables dragging without unsubscribing.
			if (GetEnabled(sender as UIElement))
				if (GetCondition(sender as UIElement) == null || GetCondition(sender as UIElement)() == true) {
					item = sender as UIElement;
					if (GetAllowCaptureMouse(item))
						item.CaptureMouse();
					// The start point is taken in screen coordinates and the accumulated delta is
					// reset, so the Moved delta at release counts only this drag.
					lastScreenPos = MousePositionProvider.GetMousePositionOnScreen();
					pointDelta = new Point();
					isMoving = true;
				}
		}

		static void MouseMove(object sender, MouseEventArgs args) {
			Point newPos = MousePositionProvider.GetMousePositionOnScreen();
			FrameworkElement item;
			DependencyObject d = sender as UIElement;
			double deltaX, deltaY;
			Point? zoom;
			

			// When no configured button is held, or no press started a move, the position is still
			// refreshed so the next real move measures from the current cursor instead of a stale
			// point.
			if (!(GetMoveByLeftMouse(d) && Mouse.LeftButton == MouseButtonState.Pressed || GetMoveByRightMouse(d) && Mouse.RightButton == MouseButtonState.Pressed)) {
				lastScreenPos = newPos;
				return;
			}
			if (!isMoving) {
				lastScreenPos = newPos;
				return;
			}
			// Marks that the element actually moved; MouseButtonUp uses this to tell a drag from a
			// plain click.
			isDragging = true;
			
			deltaX = newPos.X - lastScreenPos.X;
			deltaY = newPos.Y - lastScreenPos.Y;

			item = (FrameworkElement)sender;						

			zoom = null;
			switch (GetContainerType(item)) {
				case ContainerTypes.Grid:
				case ContainerTypes.Control:
					// Dividing by the parent's scale keeps the element under the cursor: with a
					// zoom of 2, a 10-unit cursor move shifts the margin by 5. Control is handled
					// exactly like Grid.
					if ((zoom = (item.Parent as Grid)?.GetScaleTransform()) == null)
						item.Margin = item.Margin.Shift(deltaX, deltaY, 0, 0);
					else
						item.Margin = item.Margin.Shift(deltaX / zoom.Value.X, deltaY / zoom.Value.Y, 0, 0);
					break;
				case ContainerTypes.Canvas:
					// Canvas.Left and Canvas.Top must be set beforehand; their WPF default is NaN,
					// and adding a delta to NaN leaves it NaN.
					if ((zoom = (item.Parent as Canvas)?.GetScaleTransform()) == null) {
						Canvas.SetLeft(item, Canvas.GetLeft(item) + deltaX);            // смещение выбранного визуального объекта
						Canvas.SetTop(item, Canvas.GetTop(item) + deltaY);              // смещение выбранного визуального объекта														
					} else {
						Canvas.SetLeft(item, Canvas.GetLeft(item) + deltaX / zoom.Value.X);
						Canvas.SetTop(item, Canvas.GetTop(item) + deltaY / zoom.Value.Y);															
					}
					break;
				// The raw screen delta is applied to the window position without scaling; this
				// case requires the sender to be a Window.
				case ContainerTypes.Desktop:
					(item as Window).Left += deltaX;
					(item as Window).Top += deltaY;
					break;
				default:
					break;
			}
			// zoom stays null for Desktop and any other container type, so their reported delta is
			// unscaled.
			Point pointDeltaOld = (zoom == null ? new Point(deltaX, deltaY) : new Point(deltaX / zoom.Value.X, deltaY / zoom.Value.Y));
			// Sums the scaled steps since the press: steps of (2,0), (3,1) and (5,-1) give (10,0).
			pointDelta = pointDelta.Shift(pointDeltaOld);						// добавление смещения данного визуального объекта к смещению(баффер) от первоначальной позиции

			// Runs after every step, so a restricted element is pushed back immediately rather
			// than at release.
			CheckMarginRestrictions(item);

			if (GetPublishBoolEventContinuosly(d)) {									//если есть необходимость, при перетаскивании объекта,  вызывать событие Moved
				item?.RaiseEvent(new MovedEventArgs { Delta = pointDeltaOld, RoutedEvent = MovedEvent }); 																						
			}
			// Updated last so the next step measures from this event's position.
			lastScreenPos = newPos;
		}
            
		static void MouseButtonUp(object sender, MouseButtonEventArgs args) {
			FrameworkElement item;

			item = sender as FrameworkElement;
			if (GetAllowCaptureMouse(item))
				item.ReleaseMouseCapture();
			// Cleared before the drag check so that a click without movement also ends the move
			// state.
			isMoving = false;	

			// A press and release without any drag raises no event and leaves the release
			// unhandled, so plain clicks still reach other handlers.
			if (!isDragging) return;
			isDragging = false;
						
			// In non-continuous mode one Moved event reports the whole drag offset; in continuous
			// mode each step already raised its own.
			if (!GetPublishBoolEventContinuosly(item) && (item != null))	item.RaiseEvent(new MovedEventArgs { Delta = pointDelta, RoutedEvent = MovedEvent }); 

			// Marking the release handled stops it from routing further after a drag.
			args.Handled = true;			
		}
		
		/// <summary>
		/// Only LeftTop acts: a left margin of -7 is shifted by +7 to 0, and the top margin is
		/// treated the same way. The margin is checked whatever the container type.
		/// </summary>
		static void CheckMarginRestrictions(FrameworkElement item) {
			MarginRestrictionTypes marginRestrictionTypes;
									
			marginRestrictionTypes = GetMarginRestriction(item);
			switch (marginRestrictionTypes) {
				case MarginRestrictionTypes.LeftTop:						// проверка и корректирование выхода контрола за левую и/или верхнюю границу
					if (item.Margin.Left < 0) item.ShiftMargin(-item.Margin.Left, 0);
					if (item.Margin.Top < 0) item.ShiftMargin(0, -item.Margin.Top);
					break;
				case MarginRestrictionTypes.None:
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Returns the window for chaining; passing false only clears the left-button flag, leaving
		/// Enabled and the container type as they are. Must be called before the window loads for
		/// the handlers to be wired.
		/// </summary>
		public static T ToMoveWindowByLeftMouse<T>(this T wnd, bool value=true) where T:Window {
			if (value) {
				MovingHelper.SetEnabled(wnd, true);
				MovingHelper.SetMoveByLeftMouse(wnd, true);
				MovingHelper.SetContainerType(wnd, MovingHelper.ContainerTypes.Desktop);
			} else {
				MovingHelper.SetMoveByLeftMouse(wnd,false);
			}
			return wnd;
		}

		/// <summary>
		/// Passing false changes nothing; true turns on Enabled if needed, sets the right-button
		/// flag and moves the window itself.
		/// </summary>
		public static T ToMoveByRightMouse<T>(this T wnd, bool condition = true) where T : Window {
			if (condition) {
				if (!MovingHelper.GetEnabled(wnd)) MovingHelper.SetEnabled(wnd, true);
				MovingHelper.SetMoveByRightMouse(wnd, true);
				MovingHelper.SetContainerType(wnd, MovingHelper.ContainerTypes.Desktop);
			}
			return wnd;
		}
				
		#region --------------------- static fields  ---------------------		
		/// <summary>
		/// These fields are shared by all elements, so a press on one element replaces the drag
		/// state of any other.
		/// </summary>
		static Point lastScreenPos;												// предыдущее положение 
		static Point pointDelta;
		static bool isMoving;
		static bool isDragging;
		#endregion
	}
}
