using System.Windows.Controls;
using System.Windows.Markup;

namespace ZenreVex.NewsFeed
{
    /// <summary>
    /// Interaction logic for NewsFeedView.xaml
    /// </summary>
    public partial class NewsFeedView : UserControl
    {
    }
}
