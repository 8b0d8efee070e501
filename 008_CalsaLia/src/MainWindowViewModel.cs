using System.Windows.Input;
using Common;
using ZenreVex;
using ZenreVex.Config;

namespace CalsaLia
{
    /// <summary>
    /// The main window's screens: today the database settings, saved for the next start.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        public MainWindowViewModel()
        {
            Databases = new ConfigDatabasesViewModel(ConfigDbServer.I);
            SaveSettingsCommand = new RelayCommand(() => Databases.GetModel().Save());
        }

        public string Title => "CalsaLia " + VersionProvider.VersionString;

        public ConfigDatabasesViewModel Databases { get; }

        public ICommand SaveSettingsCommand { get; }
    }
}
