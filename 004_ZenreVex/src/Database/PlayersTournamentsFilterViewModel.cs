using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list's tournament filter as the user edits it: its ranges are edited in place and
    /// applied, or reset to take every player.
    /// </summary>
    public class PlayersTournamentsFilterViewModel : ObservableObject
    {
        private PlayersTournametnsFilter _filter = ConfigPlayersList.I.PlayersTournamentsFilter;

        public event Action<PlayersTournametnsFilter> FilterChanged;

        public PlayersTournametnsFilter Filter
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
            Filter = new PlayersTournametnsFilter();
            FilterChanged?.Invoke(Filter);
        }
    }
}
