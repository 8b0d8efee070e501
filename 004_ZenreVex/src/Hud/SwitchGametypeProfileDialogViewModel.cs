/*
 * Backs the HUD menu's profile dialog. It keeps the current game type and profile id and lists the
 * profiles and game types to choose from. Each real change is passed to the observer before the
 * view is told of new property values.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The HUD menu's choice of profile for the table's game type, or of another game type (with
    /// its profile); each choice is handed to the observer, which rebuilds the HUD with it.
    /// </summary>
    public class SwitchGametypeProfileDialogViewModel<T> : ObservableObject where T : MultiEntity
    {
        private readonly ISwitchProfileDialogObserver _observer;
        private GameTypeOption _gameType;

        public SwitchGametypeProfileDialogViewModel(GameTypeOption gameType, int profileId, ISwitchProfileDialogObserver observer)
        {
            _gameType = gameType;
            _observer = observer;
            ProfileId = profileId;
        }

        public int ProfileId { get; private set; }

        public List<T> Profiles => Workflow.Get<Repository<T>>()?.ListObjects.ToList() ?? new List<T>();

        public List<GameTypeOption> GameTypes => ConfigGameTypes.I.GameTypes;

        public T SelectedProfile
        {
            get => ProfileId.GetEntity<T>();
            set
            {
                // Choosing nothing, or the profile already in use, does nothing, so the observer
                // is not told twice of one profile.
                if (value == null || value.Id == ProfileId)
                    return;
                ProfileId = value.Id;
                _observer?.OnProfileSwitched(_gameType, value.Id);
                RaisePropertyChanged();
            }
        }

        public GameTypeOption SelectedGameType
        {
            get => _gameType;
            set
            {
                if (value == null || value == _gameType)
                    return;
                _gameType = value;
                // A new game type brings its own HUD profile, so the profile id is replaced before
                // the observer is told.
                ProfileId = value.HudProfileId;
                _observer?.OnGameTypeSwitched(value, value.HudProfileId);
                RaisePropertyChanged();
                // SelectedProfile reads ProfileId, which has just changed, so the bound view must
                // refresh it too.
                RaisePropertyChanged(nameof(SelectedProfile));
            }
        }
    }
}
