using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigDatabasesView.xaml
    /// </summary>
    public partial class ConfigDatabasesView : UserControl
    {
        /// <summary>
        /// The view holds no logic of its own beyond loading its markup.
        /// </summary>
        public ConfigDatabasesView()
        {
            InitializeComponent();
        }
    }
}
