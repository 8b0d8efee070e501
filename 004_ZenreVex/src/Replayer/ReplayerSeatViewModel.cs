using System;
using System.Collections.ObjectModel;
using System.Windows;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// One player's seat in the replayed hand: stack, bet, last action and cards. The hand view
    /// model sets the state; the events ask the seat's view to animate the change.
    /// </summary>
    public class ReplayerSeatViewModel : ObservableObject
    {
        private double _stacksize;
        private double _betAmount;
        private double _chipsAmount;
        private ActionTypes? _lastAction;
        private bool _isFolded;
        private bool _isActive;
        private bool _isCardsHidden;
        private bool _isCardsVisible;

        public event Action ChipsAnimated;
        public event Action<Point> ChipsToPotAnimated;
        public event Action ChipsBackAnimated;
        public event Action<double, double> ExtraChipsAnimated;
        public event Action<double, double> ExtraChipsBackAnimated;
        public event Action<Point> ChipsToPotBackAnimated;
        public event Action<ActionTypes> ActionAnimated;
        public event Action FoldAnimated;
        public event Action FoldBackAnimated;
        public event Action<double, double> ChipsToWinnerAnimated;
        public event Action IsActiveAnimated;

        public ReplayerSeatViewModel(PlayerInHand player, ReplayerHandViewModel parentHandViewModel, ReplayerProfile replayerProfile)
        {
            Player = player;
            ParentHandViewModel = parentHandViewModel;
            ReplayerProfile = replayerProfile;
        }

        public PlayerInHand Player { get; }

        public string Nickname => Player.Nickname;

        public ReplayerHandViewModel ParentHandViewModel { get; }

        public ReplayerProfile ReplayerProfile { get; }

        public double ChipWidth { get; set; } = 20;

        public Rect SeatBounds { get; set; }

        public Point ChipsLeftBottomCorner { get; set; }

        /// <summary>
        /// Face-down cards of a player whose cards are unknown.
        /// </summary>
        public ObservableCollection<ReplayerCardViewModel> HiddenCards { get; } = new ObservableCollection<ReplayerCardViewModel>();

        public ObservableCollection<ReplayerCardViewModel> VisibleCards { get; } = new ObservableCollection<ReplayerCardViewModel>();

        public double Stacksize
        {
            get { return _stacksize; }
            set { _stacksize = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The amount bet on the current street, written in front of the seat.
        /// </summary>
        public double BetAmount
        {
            get { return _betAmount; }
            set { _betAmount = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The amount drawn as chips in front of the seat.
        /// </summary>
        public double ChipsAmount
        {
            get { return _chipsAmount; }
            set { _chipsAmount = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// The player's last action on the current street; null before the player acted on it.
        /// </summary>
        public ActionTypes? LastAction
        {
            get { return _lastAction; }
            set { _lastAction = value; RaisePropertyChanged(); }
        }

        public bool IsFolded
        {
            get { return _isFolded; }
            set { _isFolded = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// True for the player to act next.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value) return;
                _isActive = value;
                RaisePropertyChanged();
                IsActiveAnimated?.Invoke();
            }
        }

        public bool IsCardsHidden
        {
            get { return _isCardsHidden; }
            set { _isCardsHidden = value; RaisePropertyChanged(); }
        }

        public bool IsCardsVisible
        {
            get { return _isCardsVisible; }
            set { _isCardsVisible = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// A step forward: shows the action and, for chips put in, moves them to the bet; the view
        /// adds them to the bet when they land, a seat with no view at once.
        /// </summary>
        public void AnimateAction(ActionTypes type, double amount)
        {
            ActionAnimated?.Invoke(type);
            if (type == ActionTypes.Fold)
                FoldAnimated?.Invoke();
            if (amount > 0)
            {
                if (ExtraChipsAnimated != null)
                    ExtraChipsAnimated(amount, amount);
                else
                {
                    BetAmount += amount;
                    ChipsAmount += amount;
                }
            }
        }

        /// <summary>
        /// A step back over the seat's action: the state is already set, the view only moves the
        /// chips back and shows the cards again.
        /// </summary>
        public void AnimateActionBack(ActionTypes type, double amount)
        {
            if (type == ActionTypes.Fold)
                FoldBackAnimated?.Invoke();
            if (amount > 0)
                ExtraChipsBackAnimated?.Invoke(amount, amount);
        }

        public void AnimateChips() => ChipsAnimated?.Invoke();

        public void AnimateChipsToPot(Point potCenter) => ChipsToPotAnimated?.Invoke(potCenter);

        public void AnimateChipsToPotBack(Point potCenter) => ChipsToPotBackAnimated?.Invoke(potCenter);

        public void AnimateChipsToWinner(double wonAmount) => ChipsToWinnerAnimated?.Invoke(wonAmount, wonAmount);
    }
}
