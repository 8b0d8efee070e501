using System.Collections.Generic;
using System.Windows;
using ZenreVex.DataView.HandList;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A list of hands (a HandListView), scrolling when it is taller than the window.
    /// </summary>
    public class HandListWindow : Window
    {
        public HandListWindow(List<HandViewProps> hands)
        {
            Content = new HandListView(hands);
            SizeToContent = SizeToContent.WidthAndHeight;
            ShowInTaskbar = false;
        }
    }
}
