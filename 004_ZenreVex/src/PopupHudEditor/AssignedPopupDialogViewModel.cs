using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The popup that a caption opens when clicked.
    /// </summary>
    public class AssignedPopupDialogViewModel : ObservableObject
    {
        int assigenPopupId;

        public AssignedPopupDialogViewModel(int popupId)
        {
            assigenPopupId = popupId;
        }

        /// <summary>
        /// Zero while no popup is chosen.
        /// </summary>
        public int AssigenPopupId
        {
            get { return assigenPopupId; }
            set
            {
                assigenPopupId = value;
                RaisePropertyChanged(nameof(AssigenPopupId));
            }
        }
    }
}
