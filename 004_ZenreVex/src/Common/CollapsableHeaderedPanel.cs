using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// A side panel with a header whose content the user can collapse.
    /// </summary>
    public class CollapsableHeaderedPanel : HeaderedContentControl
    {
        public static readonly DependencyProperty IsCollapsedProperty = DependencyProperty.Register(
            nameof(IsCollapsed), typeof(bool), typeof(CollapsableHeaderedPanel), new PropertyMetadata(false));

        public bool IsCollapsed
        {
            get => (bool)GetValue(IsCollapsedProperty);
            set => SetValue(IsCollapsedProperty, value);
        }
    }
}
