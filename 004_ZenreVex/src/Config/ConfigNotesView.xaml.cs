using ZenreVex.Common;
using ZenreVex.Common.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigNotesView.xaml
    /// </summary>
    public partial class ConfigNotesView : UserControl
    {
    }
}
