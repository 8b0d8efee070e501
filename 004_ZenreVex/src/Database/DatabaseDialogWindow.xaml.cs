/*
 * Shows a dialog filled from a server connection and a database name, where OK closes it with a
 * true result only when the port text is an integer and the database name is not blank; the caller
 * then reads the edited values back through ServerConnection and DatabaseName.
 */
using System.Windows;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Asks for a PostgreSQL server and a database on it.
    /// </summary>
    public partial class DatabaseDialogWindow : Window
    {
        public DatabaseDialogWindow(ServerConnection serverConnection, string databaseName)
        {
            InitializeComponent();
            HostTextBox.Text = serverConnection.Host;
            PortTextBox.Text = serverConnection.Port.ToString();
            UserTextBox.Text = serverConnection.User;
            PasswordBox.Password = serverConnection.Password;
            DatabaseNameTextBox.Text = databaseName;
        }

        /// <summary>
        /// Builds a new connection from the boxes on each read, and int.Parse throws on a port that
        /// is not a number, so read it only after the dialog returned true.
        /// </summary>
        public ServerConnection ServerConnection => new ServerConnection
        {
            Host = HostTextBox.Text, Port = int.Parse(PortTextBox.Text), User = UserTextBox.Text, Password = PasswordBox.Password
        };

        public string DatabaseName => DatabaseNameTextBox.Text;

        private void OnOkClicked(object sender, RoutedEventArgs e)
        {
            // When either check fails, DialogResult stays unset, so the window stays open and no
            // message is shown.
            if (int.TryParse(PortTextBox.Text, out _) && !string.IsNullOrWhiteSpace(DatabaseName))
                DialogResult = true;
        }
    }
}
