using System;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.Hud
{
    public partial class HudMenuViewModel
    {
        /// <summary>
        /// The menu of a table's HUD: the switches read the HUD settings, the dialog switches the
        /// table's profile or game type through the observer.
        /// </summary>
        public HudMenuViewModel(GameTypeOption gameType, int hudProfileId, ISwitchProfileDialogObserver observer, IntPtr tableHwnd)
        {
            _tableHwnd = tableHwnd;
            _isPopupsDisabled = ConfigHudGeneral.I.DisablePopups;
            _isHudLocked = ConfigHudGeneral.I.IsHudLocked;
            _switchDialog = new SwitchGametypeProfileDialogViewModel<HudProfile>(gameType, hudProfileId, observer);
        }
    }
}
