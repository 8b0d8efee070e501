/*
 * Holds the positions the dialog edits as one flags value. SetModel copies the given value into
 * SelectedPositions, which notifies the view, and GetModel hands back whatever is selected at the
 * time it is called.
 */
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>
    /// Picks a set of table positions (flags).
    /// </summary>
    public class PositionsDialogViewModel : ViewModelBase<Positions>
    {
        private Positions selectedPositions;

        public PositionsDialogViewModel(Positions model) : base(model)
        {
        }

        public Positions SelectedPositions
        {
            get => selectedPositions;
            set
            {
                selectedPositions = value;
                RaisePropertyChanged(nameof(SelectedPositions));
            }
        }

        public override void SetModel(Positions model)
        {
            SelectedPositions = model;
        }

        public override Positions GetModel(Positions model)
        {
            // The argument is not read; the result is the current selection.
            return SelectedPositions;
        }
    }
}
