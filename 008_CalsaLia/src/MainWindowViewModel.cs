using Common;
using ZenreVex;

namespace CalsaLia
{
    /// <summary>
    /// The main window's screens.
    /// </summary>
    public class MainWindowViewModel : ObservableObject
    {
        public string Title => "CalsaLia " + VersionProvider.VersionString;
    }
}
