/*
 * A window with no title bar, kept out of the taskbar, that sizes itself to its content. Two
 * factory methods build it around a given element. Two dependency properties are exposed for its
 * template to bind to. When the template is applied, a close button in it is wired up.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common {
    public partial class PopupWindow : Window {
        public static readonly DependencyProperty TitleHoveredElementsBackgroundBrushProperty = DependencyProperty.Register("TitleHoveredElementsBackgroundBrush", typeof(Brush), typeof(PopupWindow), new PropertyMetadata(null));
        /// <summary>
        /// Defaults to true; of the two factories, only CreateHandsListPopup turns it off.
        /// </summary>
        public static readonly DependencyProperty EnableRootScrollViewerProperty = DependencyProperty.Register("EnableRootScrollViewer", typeof(bool), typeof(PopupWindow), new PropertyMetadata(true));

        public Brush TitleHoveredElementsBackgroundBrush {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (Brush)GetValue(TitleHoveredElementsBackgroundBrushProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(TitleHoveredElementsBackgroundBrushProperty, value); }
        }

        public bool EnableRootScrollViewer {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(EnableRootScrollViewerProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(EnableRootScrollViewerProperty, value); }
        }

        /// <summary>
        /// A borderless popup that starts at the given size and grows to its content.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PopupWindow(double width, double height) {
            Width = width;
            Height = height;
            // SizeToContent is set after Width and Height, so the window starts at the given size
            // and is then resized to whatever its content measures.
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStyle = WindowStyle.None;
            ShowInTaskbar = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PopupWindow CreateHandsListPopup(UIElement handListView) {
            // The 5 by 5 start size is a placeholder the content immediately overrides through
            // SizeToContent. This factory differs from Create only in switching the root scroll
            // viewer off.
            return new PopupWindow(5, 5) { Content = handListView, EnableRootScrollViewer = false };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PopupWindow Create(UIElement content) {
            // Leaves EnableRootScrollViewer at its default of true.
            return new PopupWindow(5, 5) { Content = content };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnApplyTemplate() {
            base.OnApplyTemplate();

            // GetTemplateChild returns null when the applied template has no part with this name,
            // in which case the window simply gets no close button.
            var closeButton = this.GetTemplateChild("PART_CloseButton");
            if (closeButton != null)
                closeButton.Cast<Button>().Click += (sender, args) => Close();
        }
    }
}
