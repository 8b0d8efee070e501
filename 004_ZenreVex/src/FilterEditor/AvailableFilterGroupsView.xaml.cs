/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout through
 * InitializeComponent and holds no other logic.
 */
using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    ///     Interaction logic for AvailableFilterGroupsView.xaml
    /// </summary>
    public partial class AvailableFilterGroupsView : UserControl
    {
        #region Constructors

        public AvailableFilterGroupsView()
        {
            this.InitializeComponent();
        }

        #endregion
    }
}
