/*
 * Marks its enclosing window as pinned when checked and unpinned when unchecked, passing the state
 * to PinableWindowHelper.SetIsPinned. Unless AllowUnpin is set, checking the button also disables
 * it, so the pin cannot be undone from this button.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using Common;

namespace ZenreVex.Common {
    public class PinButton : ToggleButton {
        /// <summary>
        /// The default is false, so by default a checked button disables itself.
        /// </summary>
        public static readonly DependencyProperty AllowUnpinProperty = DependencyProperty.Register("AllowUnpin", typeof(bool), typeof(PinButton), new PropertyMetadata(false));

        public bool AllowUnpin {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(AllowUnpinProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(AllowUnpinProperty, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnChecked(RoutedEventArgs e) {
            base.OnChecked(e);

            var window = this.FindParentWindow();
            // With no parent window found, pinning is skipped, but the disabling below still
            // happens.
            if (window != null)
                PinableWindowHelper.SetIsPinned(window, true);

            // A disabled button can't be unchecked by the user, so OnUnchecked is reached only
            // with AllowUnpin true or when IsChecked is changed in code.
            if (!AllowUnpin)
                this.IsEnabled = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnUnchecked(RoutedEventArgs e) {
            base.OnUnchecked(e);

            var window = this.FindParentWindow();
            if (window != null)
                PinableWindowHelper.SetIsPinned(window, false);
        }
    }
}
