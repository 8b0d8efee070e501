using Common;
using ZenreVex.Common;

namespace CalsaLia
{
    /// <summary>
    /// What the splash screen shows while the program loads: the current step, and whether the
    /// connection to the server is lost.
    /// </summary>
    public class SplashScreenViewModel : ObservableObject, ILoadStatusObserver
    {
        private string _status;
        private bool _isConnectionLost;

        public string Status
        {
            get { return _status; }
            private set { _status = value; RaisePropertyChanged(); }
        }

        public bool IsConnectionLost
        {
            get { return _isConnectionLost; }
            private set { _isConnectionLost = value; RaisePropertyChanged(); }
        }

        public void OnStatusChanged(string status)
        {
            Status = status;
        }

        public void OnConnectionLost()
        {
            IsConnectionLost = true;
        }

        public void OnReconnected()
        {
            IsConnectionLost = false;
        }
    }
}
