using System;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list's cash filter; a reset makes it take every player.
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

        public void ResetExecute()
        {
            Filter = new PlayersCashFilter();
            FilterChanged?.Invoke(Filter);
        }
    }
}
