/*
 * Exposes the players list's tournament filter, starting from the one in the config, and on reset
 * puts an unbounded filter in its place, raising a property change and FilterChanged with the new
 * filter.
 */
using System;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// The players list's tournament filter; a reset makes it take every player.
    /// </summary>
    public class PlayersTournamentsFilterViewModel : ObservableObject
    {
        /// <summary>
        /// Read from the config when the view model is built.
        /// </summary>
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

        public void ResetExecute()
        {
            // Reset puts a new object in place and does not clear the old one's ranges, so
            // anything still holding the old filter keeps its values.
            Filter = new PlayersTournametnsFilter();
            FilterChanged?.Invoke(Filter);
        }
    }
}
