/*
 * A content control that adds two dependency properties for binding: a Title string, which is null
 * by default, and a MaxTitleWidth number.
 */
namespace ZenreVex.Common
{
    using System.Windows;
    using System.Windows.Controls;

    public class TitledOption : ContentControl
    {
        /// <summary>
        /// Defaults to double.MaxValue rather than 0, so an unset value is as large as a double
        /// allows.
        /// </summary>
        public static readonly DependencyProperty MaxTitleWidthProperty =
            DependencyProperty.Register("MaxTitleWidth", typeof(double), typeof(TitledOption), new PropertyMetadata(double.MaxValue));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(TitledOption), new PropertyMetadata(null));

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public double MaxTitleWidth
        {
            get => (double)GetValue(MaxTitleWidthProperty);
            set => SetValue(MaxTitleWidthProperty, value);
        }
    }
}
