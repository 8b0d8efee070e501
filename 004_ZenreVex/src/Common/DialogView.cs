/*
 * A ContentControl that adds a DialogContent dependency property for the element shown inside the
 * dialog; OkCancelDialogView derives from it without adding members.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class DialogView : ContentControl
    {
        #region Dependency Properties

        /// <summary>
        /// Registered with a null default, so DialogContent stays empty until it is set.
        /// </summary>
        public static readonly DependencyProperty DialogContentProperty = DependencyProperty.Register(
            "DialogContent", typeof(FrameworkElement), typeof(DialogView),
            new PropertyMetadata(null));

        /// <summary>
        /// Gets/sets the contents that will appear in the Dialog.
        /// </summary>
        public FrameworkElement DialogContent
        {
            get { return (FrameworkElement)GetValue(DialogContentProperty); }
            set { SetValue(DialogContentProperty, value); }
        }
        #endregion
    }

    public class OkCancelDialogView : DialogView
    {
    }
}
