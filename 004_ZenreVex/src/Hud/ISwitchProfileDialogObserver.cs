using ZenreVex.Model;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Told by the HUD menu's profile dialog which profile, or which game type with its profile,
    /// the user chose for the table.
    /// </summary>
    public interface ISwitchProfileDialogObserver
    {
        void OnProfileSwitched(GameTypeOption gameType, int profileId);

        void OnGameTypeSwitched(GameTypeOption gameType, int profileId);
    }
}
