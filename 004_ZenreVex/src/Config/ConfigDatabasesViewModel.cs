/*
 * Moves the database settings between the stored model and editable properties. SetModel fills
 * each property from the model, and GetModel writes the properties back into the model it is
 * given. Each property setter raises a change notification, so the page's fields follow the values
 * whether the user or SetModel changes them.
 */
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// The database page: the bundled server, or a custom server and database of the user's. The
    /// program connects to the saved choice at its next start.
    /// </summary>
    public class ConfigDatabasesViewModel : ConfigViewModelBase<ConfigDbServer>
    {
        private bool _isUsingCustomServer;
        private string _host;
        private int _port;
        private string _user;
        private string _password;
        private string _databaseName;

        public ConfigDatabasesViewModel(ConfigDbServer model) : base(model)
        {
        }

        public override void SetModel(ConfigDbServer model)
        {
            // When no custom connection is stored, Host, Port, User and Password are still filled,
            // from whatever a new ServerConnection holds.
            ServerConnection connection = model.CustomServerConnection ?? new ServerConnection();
            IsUsingCustomServer = model.IsUsingCustomServer;
            Host = connection.Host;
            Port = connection.Port;
            User = connection.User;
            Password = connection.Password;
            DatabaseName = model.CustomServerDatabaseName;
        }

        /// <summary>
        /// GetModel changes and returns the model passed in; it creates no new config object.
        /// </summary>
        public override ConfigDbServer GetModel(ConfigDbServer model)
        {
            // The entered connection and database name are handed to SetCustomServer whatever
            // IsUsingCustomServer is, and the flag is set after that.
            model.SetCustomServer(new ServerConnection { Host = Host, Port = Port, User = User, Password = Password }, DatabaseName);
            model.IsUsingCustomServer = IsUsingCustomServer;
            return model;
        }

        public bool IsUsingCustomServer
        {
            get { return _isUsingCustomServer; }
            set { _isUsingCustomServer = value; RaisePropertyChanged(); }
        }

        public string Host
        {
            get { return _host; }
            set { _host = value; RaisePropertyChanged(); }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; RaisePropertyChanged(); }
        }

        public string User
        {
            get { return _user; }
            set { _user = value; RaisePropertyChanged(); }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; RaisePropertyChanged(); }
        }

        public string DatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; RaisePropertyChanged(); }
        }
    }
}
