/*
 * Code-behind for the players list. A double click on the data grid passes the selected row to the
 * view model's OpenMainPopupCommand and does nothing when no row is selected. DataContext is
 * expected to be a PlayersListViewModel.
 */
using System.Windows.Input;
using Common;

// ReSharper disable once CheckNamespace
namespace ZenreVex.Database
{
    /// <summary>
    /// Interaction logic for PlayersListView.xaml
    /// </summary>
    public partial class PlayersListView
    {
        public PlayersListView()
        {
            InitializeComponent();
        }

        private void OnDataGridDoubleClicked(object sender, MouseButtonEventArgs e)
        {
            var selectedItem = (sender as System.Windows.Controls.DataGrid).SelectedItem;
            if(selectedItem != null)
                this.DataContext.Cast<PlayersListViewModel>().OpenMainPopupCommand.Execute(selectedItem);
        }
    }
}
