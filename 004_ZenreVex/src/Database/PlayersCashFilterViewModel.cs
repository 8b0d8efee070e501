using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list's cash filter as the user edits it: its ranges are edited in place and
    /// applied, or reset to take every player.
    /// </summary>
    public class PlayersCashFilterViewModel : ObservableObject
    {
        private PlayersCashFilter _filter = ConfigPlayersList.I.PlayersCashFilter;

        public event Action<PlayersCashFilter> FilterChanged;

        public PlayersCashFilter Filter
        {
            get { return _filter; }
            private set
            {
                _filter = value;
                RaisePropertyChanged(nameof(Filter));
            }
        }

        public ICommand ApplyCommand => new RelayCommand(ApplyExecute);

        public ICommand ResetCommand => new RelayCommand(ResetExecute);

        public void ApplyExecute()
        {
            FilterChanged?.Invoke(Filter);
        }

        public void ResetExecute()
        {
            Filter = new PlayersCashFilter();
            FilterChanged?.Invoke(Filter);
        }
    }
}
