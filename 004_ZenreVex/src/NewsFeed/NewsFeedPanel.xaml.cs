using System.Windows.Controls;
using System.Windows.Markup;

namespace ZenreVex.NewsFeed
{
    /// <summary>
    /// Interaction logic for NewsFeedPanel.xaml
    /// </summary>
    public partial class NewsFeedPanel : UserControl
    {
    }
}
