using System.Windows.Input;
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The editor over a popup profile: its popup is the root, Save stores it back.
    /// </summary>
    public class PopupProfileEditorViewModel : EditorViewModel
    {
        public PopupProfileEditorViewModel(PopupProfile profile)
        {
            Profile = profile;
            RootPopup = new PopupViewModel(profile.Popup ?? new Popup(), this);
            SaveCommand = new RelayCommand(Save);
        }

        public PopupProfile Profile { get; }

        public ICommand SaveCommand { get; }

        public void Save()
        {
            Profile.Popup = RootPopup.GetModel();
            Profile.SaveEntity();
        }
    }

    /// <summary>
    /// The editor over a HUD profile: the HUD's popup is the root, Save stores it back.
    /// </summary>
    public class HudProfileEditorViewModel : EditorViewModel
    {
        public HudProfileEditorViewModel(HudProfile profile)
        {
            Profile = profile;
            RootPopup = new PopupViewModel(profile.Popup ?? new Popup(), this);
            SaveCommand = new RelayCommand(Save);
        }

        public HudProfile Profile { get; }

        public ICommand SaveCommand { get; }

        public void Save()
        {
            Profile.Popup = RootPopup.GetModel();
            Profile.SaveEntity();
        }
    }
}
