/*
 * Code-behind for the notes configuration control; its constructor only loads the XAML-defined
 * layout through InitializeComponent.
 */
using ZenreVex.Common;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigNotesView.xaml
    /// </summary>
    public partial class ConfigNotesView : UserControl
    {
        public ConfigNotesView()
        {
            InitializeComponent();
        }
    }
}
