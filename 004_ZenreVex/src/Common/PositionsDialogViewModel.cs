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

        public bool IsSelected(Positions position)
        {
            return (SelectedPositions & position) == position;
        }

        public void SetSelected(Positions position, bool isSelected)
        {
            SelectedPositions = isSelected ? SelectedPositions | position : SelectedPositions & ~position;
        }

        public override void SetModel(Positions model)
        {
            SelectedPositions = model;
        }

        public override Positions GetModel(Positions model)
        {
            return SelectedPositions;
        }
    }
}
