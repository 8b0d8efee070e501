/*
 * A WPF tab control that draws a marker rectangle beside the selected tab, slides that marker to
 * each newly selected tab, fades and slides the content area when the selection switches, grows
 * newly added tabs into place, and reorders tabs on request. OnApplyTemplate finds the marker, and
 * OnInitialized and OnLoaded attach the selection handler and place the marker once layout exists.
 * After that, OnSelectionChanged runs the content animation and its base call raises
 * SelectionChanged, which drives the marker animation. The marker field and prevSelectedItemIndex
 * are shared across these calls. The marker methods expect the template to supply
 * PART_SelectionMarker.
 */
namespace MaterialDalronexDesign
{
    using System;
    using System.Collections;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Runtime.CompilerServices;
	
	public class MaterialTabControl : TabControl, IMaterialItemsControl
	{
		/// <summary>
		/// Length in milliseconds of the marker's slide and resize, 300 by default.
		/// </summary>
		public static readonly DependencyProperty SelectionSwitchAnimDurationMsProperty = DependencyProperty.Register("SelectionSwitchAnimDurationMs", typeof(Int32), typeof(MaterialTabControl), new PropertyMetadata(300));
		public static readonly DependencyProperty SelectionMarkerBrushProperty = DependencyProperty.Register("SelectionMarkerBrush", typeof(Brush), typeof(MaterialTabControl), new PropertyMetadata(Brushes.LightGray));
		public static readonly DependencyProperty IsContentSwitchAnimatedProperty = DependencyProperty.Register("IsContentSwitchAnimated", typeof(bool), typeof(MaterialTabControl), new PropertyMetadata(true));
		
		public static readonly DependencyProperty HeaderBackgroundBrushProperty =
			DependencyProperty.Register("HeaderBackgroundBrush", typeof(Brush), typeof(MaterialTabControl),
				new PropertyMetadata(null));
		
		public static readonly DependencyProperty ContentBackgroundBrushProperty =
			DependencyProperty.Register("ContentBackgroundBrush", typeof(Brush), typeof (MaterialTabControl),
				new PropertyMetadata(null));

		public static readonly DependencyProperty HeaderSeparatorBrushProperty = DependencyProperty.Register(
			"HeaderSeparatorBrush", typeof (Brush), typeof (MaterialTabControl),
			new PropertyMetadata(null));

		/// <summary>
		/// The corner radius is typed as Thickness, not CornerRadius, so styles binding it must
		/// supply a Thickness.
		/// </summary>
		public static readonly DependencyProperty HeaderCornerRadiusProperty = DependencyProperty.Register(
			"HeaderCornerRadius", typeof (Thickness), typeof (MaterialTabControl),
			new PropertyMetadata(default(Thickness)));


		/// <summary>
		/// Found in OnApplyTemplate and stays null until then. It is positioned only through its
		/// Margin, with Width or Height following the tab's layout slot.
		/// </summary>
		private Rectangle selectionMarker;
		/// <summary>
		/// Fallback length used by TranslateContent whenever it is passed a duration of 0.
		/// </summary>
		private const int defTabCreationAnimDurationMs = 150;
		/// <summary>
		/// Index selected before the latest change. OnSelectionChanged compares it with the new
		/// index to choose the slide direction. The value -1, set after the selection is cleared,
		/// skips the content animation on the next change.
		/// </summary>
		private int prevSelectedItemIndex = 0;
		private bool isMovingItem;

		public static readonly DependencyProperty SelectionMarkerSizeProperty =
			DependencyProperty.Register("SelectionMarkerSize", typeof (double), typeof (MaterialTabControl), new PropertyMetadata(4.0));

		public static readonly DependencyProperty EnableTabCreationAnimationProperty =
			DependencyProperty.Register("EnableTabCreationAnimation", typeof (bool), typeof (MaterialTabControl), new PropertyMetadata(true));

		static MaterialTabControl()
		{
			// Makes the theme style keyed by this type apply instead of the plain TabControl
			// style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialTabControl), new FrameworkPropertyMetadata(typeof(MaterialTabControl)));
		}

		/// <summary>
		/// Looked up again on each access, so it is null before the template is applied.
		/// </summary>
		private ContentPresenter SelectedContentHost => GetTemplateChild("PART_SelectedContentHost") as ContentPresenter;

		public bool EnableTabCreationAnimation
		{
			get { return (bool) GetValue(EnableTabCreationAnimationProperty); }
			set { SetValue(EnableTabCreationAnimationProperty, value); }
		}

		public double SelectionMarkerSize
		{
			get { return (double) GetValue(SelectionMarkerSizeProperty); }
			set { SetValue(SelectionMarkerSizeProperty, value); }
		}

        public Int32 SelectionSwitchAnimDurationMs
        {
            get { return (Int32)GetValue(SelectionSwitchAnimDurationMsProperty); }
            set { SetValue(SelectionSwitchAnimDurationMsProperty, value); }
        }

        public Brush SelectionMarkerBrush
		{
			get { return (Brush)GetValue(SelectionMarkerBrushProperty); }
			set { SetValue(SelectionMarkerBrushProperty, value); }
		}

		public bool IsContentSwitchAnimated
		{
			get { return (bool) GetValue(IsContentSwitchAnimatedProperty); }
			set { this.SetValue(IsContentSwitchAnimatedProperty, value); }
		}

		public Brush HeaderBackgroundBrush
		{
			get { return (Brush) GetValue(HeaderBackgroundBrushProperty); }
			set { SetValue(HeaderBackgroundBrushProperty, value); }
		}

		public Brush ContentBackgroundBrush
		{
			get { return (Brush) GetValue(ContentBackgroundBrushProperty); }
			set { SetValue(ContentBackgroundBrushProperty, value); }
		}

		public Brush HeaderSeparatorBrush
		{
			get { return (Brush) GetValue(HeaderSeparatorBrushProperty); }
			set { SetValue(HeaderSeparatorBrushProperty, value); }
		}

		public Thickness HeaderCornerRadius
		{
			get { return (Thickness) GetValue(HeaderCornerRadiusProperty); }
			set { SetValue(HeaderCornerRadiusProperty, value); }
		}
		
		
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			// The selection handler is attached only once the control has loaded, so marker
			// animations never run before layout slots exist.
			Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			SelectionChanged += OnTabsSelectionChanged;
			RefreshPanelsAppearance();
		}


		public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            selectionMarker = GetTemplateChild("PART_SelectionMarker") as Rectangle;
            // With a horizontal strip the marker is left-aligned, so Margin.Left alone places it.
            // For a strip docked Left it is top-aligned, and Margin.Top places it. Dock.Right gets
            // no alignment change.
            if (selectionMarker != null && (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom))
            {
                selectionMarker.HorizontalAlignment = HorizontalAlignment.Left;
                return;
            }
            if (selectionMarker != null && TabStripPlacement == Dock.Left)
                selectionMarker.VerticalAlignment = VerticalAlignment.Top;
        }

		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);
			// Only the selected item's container matters here. It has no layout slot yet while
			// being prepared, so placing the marker waits for its Loaded event.
			if (!Equals(item, SelectedItem))
				return;
			GetSelectedTabItem().Loaded += SelectedTabItemOnLoaded;
		}

		private void SelectedTabItemOnLoaded(object sender, RoutedEventArgs eventArgs)
		{
			RefreshPanelsAppearance();
			(sender as FrameworkElement).Loaded -= SelectedTabItemOnLoaded;
		}

	    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
	    {
	        // Example: going from index 0 to 2 gives 0 - 2 < 0, so shiftX is 50. The old content
	        // fades out over 75 ms while sliding from 0 to -50. The new content then slides in
	        // from 100 to 0 and fades in over 150 ms. Going back from 2 to 0 mirrors this with
	        // -50.
	        if (IsLoaded && IsContentSwitchAnimated && this.prevSelectedItemIndex != -1)
	        {
	            // Clearing the selection skips the animation and updates the content host directly.
	            if (this.SelectedIndex == -1)
	            {
	                base.OnSelectionChanged(e);
	                this.prevSelectedItemIndex = -1;
	                return;
	            }

	            var shiftX = prevSelectedItemIndex - this.SelectedIndex < 0 ? 50 : -50;

	            SelectedContentHost.AnimateOpacity(75, 1.0, 0.0, new ExponentialEase {EasingMode = EasingMode.EaseIn}, FillBehavior.HoldEnd);
                this.TranslateContent(this.SelectedContentHost, 0, -shiftX, () =>
	            {
	                // The base call, which raises SelectionChanged, is held back until the
	                // fade-out finishes. The marker animation therefore starts only after the old
	                // content has left.
	                base.OnSelectionChanged(e);

	                TranslateContent(SelectedContentHost, 2 * shiftX, 0, null, 150, EasingMode.EaseOut);
	                SelectedContentHost.AnimateOpacity(150, 0.0, 1.0, new ExponentialEase {EasingMode = EasingMode.EaseOut}, FillBehavior.HoldEnd);
	            }, 75, EasingMode.EaseOut);
	            // Set right away, not in the callback, so a second quick switch compares against
	            // this selection.
	            this.prevSelectedItemIndex = this.SelectedIndex;
            }
	        else
	        {
	            base.OnSelectionChanged(e);
                this.prevSelectedItemIndex = this.SelectedIndex;
	        }
	    }

	    /// <summary>
	    /// Places the marker immediately, with no animation, over the selected tab's layout slot.
	    /// For example, a slot with Left 120 and Width 80 gives a left margin of 120 and a width of
	    /// 80. Dock.Right placement leaves the marker untouched.
	    /// </summary>
	    private void RefreshPanelsAppearance()
		{
			if (this.SelectedItem == null)
				return;

			var selectedTabItem = GetSelectedTabItem();
			if (selectedTabItem == null)
				return;

			var bounds = LayoutInformation.GetLayoutSlot(selectedTabItem);

			if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
			{

				this.selectionMarker.Margin = new Thickness(bounds.Left, 0, 0, 0);
				this.selectionMarker.SetValue(FrameworkElement.WidthProperty, bounds.Width);
			}
			else if (TabStripPlacement == Dock.Left)
			{
				this.selectionMarker.Margin = new Thickness(0, bounds.Top, 0, 0);
				this.selectionMarker.SetValue(FrameworkElement.HeightProperty, bounds.Height);
			}
		}

		private void OnTabsSelectionChanged(object sender, SelectionChangedEventArgs selectionChangedEventArgs)
		{
			if (this.selectionMarker == null || this.SelectedItem == null)
				return;

			var selectedTabItem = GetSelectedTabItem();

			if (selectedTabItem == null)
				return;

			// A tab that is not yet loaded was just created and has no layout slot. The marker has
			// to wait for its Loaded event.
			if (!selectedTabItem.IsLoaded)
			{
				selectedTabItem.LayoutTransform = new TranslateTransform(-150, 0);
				// While MoveItem is reordering, the re-created tab only moves the marker.
				// Otherwise the tab first grows in, and the marker moves after that animation
				// completes.
				if (ItemsControlExentensions.GetIsMovingItem(this))
					selectedTabItem.Loaded += AnimateSelectionMarkerOnLoaded;
				else selectedTabItem.Loaded += (s, e1) => AnimateTabItem(selectedTabItem, () => this.AnimateSelectionMarker());
				return;
			}

			AnimateSelectionMarker();
		}

		private void AnimateSelectionMarkerOnLoaded(object sender, RoutedEventArgs eventArgs)
		{
			AnimateSelectionMarker();
		}

		/// <summary>
		/// A default Rect (0,0,0,0) means no bounds were given, so the selected tab's layout slot
		/// is used instead. As a result, a real empty slot at the origin is also treated as not
		/// given. Top and Bottom strips animate Left and Width, and every other placement animates
		/// Top and Height.
		/// </summary>
		public void AnimateSelectionMarker(Rect bounds = default(Rect))
		{
            try
            {
                var bnd = bounds != default(Rect) ? bounds : LayoutInformation.GetLayoutSlot((FrameworkElement)GetSelectedTabItem());
                if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
                {
                    var anim = new ThicknessAnimation
                    {
                        To = new Thickness(bnd.Left, 0, 0, 0),
                            Duration = TimeSpan.FromMilliseconds(this.SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut },
                        FillBehavior = FillBehavior.Stop
                    };
                    // The margin animation stops at its end and releases the property, so the
                    // final margin is written as a local value. ShiftSelectionMarker and
                    // SetSelectionMarkerMargin can then change it directly.
                    anim.Completed += (s, e) => { this.selectionMarker.Margin = new Thickness(bnd.Left, 0, 0, 0); };

                    var widthAnims = new DoubleAnimation
                    {
                        To = bnd.Width, Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseInOut}
                    };

                    if (double.IsNaN(this.selectionMarker.Width))
                        widthAnims.From = 0;

                    selectionMarker.BeginAnimation(MarginProperty, anim);
                    // The size animation runs only when both the slot size and the marker's own
                    // Width are numbers. A marker with no explicit Width keeps its auto width.
                    if (!double.IsNaN(bnd.Width) && !double.IsNaN(this.selectionMarker.Width))
                        selectionMarker.BeginAnimation(WidthProperty, widthAnims);
                }
                else
                {
                    var anim = new ThicknessAnimation
                    {
                        To = new Thickness(0, bnd.Top, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(this.SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseInOut},
                        FillBehavior = FillBehavior.Stop
                    };
                    anim.Completed += (s, e) => { this.selectionMarker.Margin = new Thickness(0, bnd.Top, 0, 0); };

                    var heightAnims = new DoubleAnimation
                    {
                        To = bnd.Height,
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
                    };

                    if (double.IsNaN(this.selectionMarker.Height))
                        heightAnims.From = 0;

                    selectionMarker.BeginAnimation(MarginProperty, anim);
                    if (!double.IsNaN(bnd.Height) && !double.IsNaN(this.selectionMarker.Height))
                        selectionMarker.BeginAnimation(HeightProperty, heightAnims);
                }
            }
            catch (Exception)
            {
            }
		}

		/// <summary>
		/// Makes a new tab appear to grow by animating MaxWidth (or MaxHeight for Left) from 0 to
		/// its current size over 300 ms. It returns null without running onCompletedAction when
		/// creation animation is disabled or the strip is docked Right.
		/// </summary>
		private AnimationTimeline AnimateTabItem(TabItem tabItem, Action onCompletedAction = null)
		{
            if (!this.EnableTabCreationAnimation)
                return null;

            var translateTransform = new TranslateTransform();
		    tabItem.RenderTransform = translateTransform;

            AnimationTimeline anim = null;
            if (this.TabStripPlacement == Dock.Top || this.TabStripPlacement == Dock.Bottom)
            {
			    anim = new DoubleAnimation{ From = 0, To = tabItem.ActualWidth, Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase{EasingMode = EasingMode.EaseOut},
                    FillBehavior = FillBehavior.Stop};
                anim.Completed += (s, e) =>
                {
                    // The animation stops at its end, so MaxWidth is reset to infinity and the tab
                    // can size freely afterwards.
                    tabItem.MaxWidth = double.PositiveInfinity;
                    if (onCompletedAction != null)
                        onCompletedAction();
                };
                tabItem.BeginAnimation(FrameworkElement.MaxWidthProperty, anim);
            }
		    else if (this.TabStripPlacement == Dock.Left)
            {
                    anim = new DoubleAnimation { From = 0, To = tabItem.ActualHeight, Duration = TimeSpan.FromMilliseconds(300),
                        EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop};
                anim.Completed += (s, e) =>
                {
                    tabItem.MaxHeight = double.PositiveInfinity;
                    if (onCompletedAction != null)
                        onCompletedAction();
                };
                tabItem.BeginAnimation(FrameworkElement.MaxHeightProperty, anim);
            }

            return anim;
		}

		public TabItem GetSelectedTabItem()
		{
			// Null when nothing is selected or the container for the selection has not been
			// generated.
			return this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as TabItem;
		}

		public void MoveItem(int fromIndex, int toIndex, Rect finalSlotBounds)
		{
            // The flag stays set while items are removed and reinserted. OnTabsSelectionChanged
            // sees it during those synchronous selection changes and skips the grow-in animation.
            ItemsControlExentensions.SetIsMovingItem(this, true);

            // A bound IList, or the items themselves when nothing is bound, is reordered, and the
            // moved tab stays selected.
            var items = ItemsSource == null ? Items : ItemsSource as IList;
            // Example: with [A, B, C], moving 0 to 2 removes A to give [B, C], then inserts it at
            // 2 to give [B, C, A]. When ItemsSource is not an IList, nothing is reordered, but the
            // marker still moves.
            if (items != null && fromIndex != toIndex)
            {
                var selected = SelectedItem;
                var item = items[fromIndex];
                items.RemoveAt(fromIndex);
                items.Insert(toIndex, item);
                // Restoring the saved item keeps the moved tab selected even though removing it
                // may have cleared the selection.
                SelectedItem = selected;
            }
            // The caller's final slot is used because the moved tab's new layout slot is not
            // measured yet.
            AnimateSelectionMarker(finalSlotBounds);

            ItemsControlExentensions.SetIsMovingItem(this, false);
		}


		public void ShiftSelectionMarker(double dx, double dy)
		{
			// Adds the offsets to the current margin and resets the right and bottom sides to 0.
			this.selectionMarker.Margin = new Thickness(this.selectionMarker.Margin.Left + dx, this.selectionMarker.Margin.Top + dy, 0, 0);
		}

		public void SetSelectionMarkerMargin(double left, double top)
		{
			this.selectionMarker.Margin = new Thickness(left, top , 0, 0);
		}

		private void TranslateContent(UIElement content, double x0, double xTo, Action onCompleted  = null,
            int duration = 0, EasingMode easingMode = EasingMode.EaseInOut)
		{
			// Replaces the element's RenderTransform on every call, which discards any earlier
			// translation. The animation starts from x0 because it has no From value.
			var translateTransform = new TranslateTransform(x0, 0);
			content.RenderTransform = translateTransform;

		    // A duration of 0 means the 150 ms default. The animation keeps its end value
		    // afterwards, leaving the content at xTo.
		    var da = new DoubleAnimation(xTo, TimeSpan.FromMilliseconds(duration != 0 ? duration : defTabCreationAnimDurationMs))
		    {
		        EasingFunction = new ExponentialEase {EasingMode = easingMode}
		    };

            if(onCompleted != null)
                da.Completed += (s, e) => { onCompleted(); };

			translateTransform.BeginAnimation(TranslateTransform.XProperty, da);
		}
	}
}
