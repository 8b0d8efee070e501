using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A list of hands, each shown as a HandView, scrolling when it is taller than the window.
    /// </summary>
    public class HandListWindow : Window
    {
        public HandListWindow(List<HandViewProps> hands)
        {
            var panel = new StackPanel();
            foreach (HandViewProps props in hands)
                panel.Children.Add(new HandView(props));

            Content = new ScrollViewer { Content = panel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
        }
    }
}
